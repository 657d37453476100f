/*
 * Bobs the object up and down forever around its starting height, between half of maxYDistance
 * below and above it, offset in time by delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EarthStructure : MonoBehaviour
{
    public float maxYDistance;
    public float maxTime;
    public float delay;

    private float startY;
    private Vector3 newPosition = Vector3.zero;

    // Start is called before the first frame update
    void Start()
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
        while (true)
        {
            // The eased value 0.5 * (1 - cos(pi * k)) is periodic, so the unclamped k keeps it
            // oscillating. k=0 is lowest, k=1 highest and k=2 lowest again, so a full cycle takes
            // 2 * maxTime.
            y = Mathf.Lerp(startY - maxYDistance / 2, startY + maxYDistance/2, Easing.Sinusoidal.InOut((Time.time - delay - start) / maxTime));
            SetY(y);
            yield return new WaitForEndOfFrame();
        }
    }
}
