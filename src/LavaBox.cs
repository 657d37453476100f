/*
 * Pulses the material's _EmissiveStrength linearly between its initial value and maxEmission, back
 * and forth forever. Each leg of the pulse gets a new random duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LavaBox : MonoBehaviour
{
    private Material mat;
    public float maxEmission;
    public float defaultAnimationTime = 2;
    private float emission;
    private float startEmission;

    private void Start()
    {
        // Reading renderer.material gives this box its own material instance, so other boxes
        // sharing the asset are not changed.
        mat = GetComponent<MeshRenderer>().material;
        StartCoroutine(AnimateLavaEmission());
    }

    private IEnumerator AnimateLavaEmission()
    {
        float start = Time.time;
        float startEmission = mat.GetFloat("_EmissiveStrength");
        // Each leg lasts between half of defaultAnimationTime and all of it; e.g. 2 gives 1 to 2
        // seconds.
        float animationTime = Random.Range(defaultAnimationTime / 2, defaultAnimationTime);
        float fromC = startEmission;
        float toC = maxEmission;
        while (true)
        {
            float t = (Time.time - start) / animationTime;            
            if (t >= 1)
            {
                t = 1;
                start = Time.time;
                animationTime = Random.Range(defaultAnimationTime / 2, defaultAnimationTime);
            }

            emission = Mathf.Lerp(fromC, toC, Easing.Linear(t));
            mat.SetFloat("_EmissiveStrength", emission);
            // At the end of a leg the endpoints swap, so the next leg runs back. fromC ==
            // startEmission tells which direction just finished.
            if (t == 1)
            {
                if (fromC == startEmission)
                {
                    fromC = maxEmission;
                    toC = startEmission;
                }
                else
                {
                    fromC = startEmission;
                    toC = maxEmission;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
