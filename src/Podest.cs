/*
 * Floats a platform up and down around its starting height on a sine ease, shifted in time by
 * delay. At the same time it spins the platform about its own vertical axis at rotationSpeed
 * degrees per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Podest : MonoBehaviour {

    public float maxYDistance;
    public float maxTime;
    public float delay;
    public float rotationSpeed;
    private float startY;
    
    private Vector3 newPosition = Vector3.zero;

    // Start is called before the first frame update
    private void Start()
    {
        startY = transform.position.y;
        StartCoroutine(Animate());
    }

    private void SetY(float y)
    {
        newPosition = transform.position;
        newPosition.y = y;
        transform.position = newPosition;
    }

    private IEnumerator Animate()
    {
        float start = Time.time;
        float y = 0;
        float rStart = Time.time;
        while (true)
        {
            y = Mathf.Lerp(startY - maxYDistance / 2, startY + maxYDistance/2, Easing.Sinusoidal.InOut((Time.time - delay - start) / maxTime));
            SetY(y);          
            // Turning by speed times the time since the previous frame, then resetting rStart,
            // keeps the spin independent of frame rate; e.g. speed 90 over 0.02 s turns 1.8
            // degrees.
            transform.RotateAround(transform.position, Vector3.up, rotationSpeed * (Time.time - rStart));
            rStart = Time.time;            
            yield return new WaitForEndOfFrame();
        }
    }
}
