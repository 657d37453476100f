/*
 * Pulses the object's uniform scale between zero and maxSize forever along a sine curve. Each star
 * gets a random time offset of up to one second and a random period.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Star : MonoBehaviour
{
    public float maxSize;
    public float time;

    private float delay;
 
    void Start()
    {
        delay = Random.Range(0f, 1f);
        // Integer Range excludes its maximum, so time is 8 to 14 and replaces the inspector value;
        // a full pulse lasts 2 * time.
        time = Random.Range(8, 15);
        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        float start = Time.time;
        float y = 0;
        while (true)
        {
            y = Mathf.Lerp(0, 1, Easing.Sinusoidal.InOut((Time.time - delay - start) / time));
            transform.localScale = Vector3.one * maxSize * y;
            yield return new WaitForEndOfFrame();
        }
    }
}
