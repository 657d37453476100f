/*
 * Animates the loading screen. An indicator image spins while it is visible, and EndUI fades the
 * background and the indicator to transparent over separate durations. RotateIndicator loops only
 * while the indicator's alpha is above zero, so the fade started by EndUI is what ends the
 * spinning.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadingUI : MonoBehaviour
{
    public Image background;
    public Image indicator;

    public float fadeOutTime = 4;
    public float fastFadeOutTime = 2;
    public float indicatorRotationTime = 2;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(RotateIndicator());
    }

    public void EndUI()
    {
        Debug.Log("Ending UI");
        StartCoroutine(FadeOutImage(background, fadeOutTime));
        StartCoroutine(FadeOutImage(indicator, fastFadeOutTime));
    }

    IEnumerator FadeOutImage(Image image, float time)
    {
        float start = Time.time;
        float a = 0;
        Color color = image.color;
        while (Time.time < start + time) {
            // Alpha falls linearly from 1 whatever the image's starting alpha; for example, 1 s
            // into a 4 s fade gives 0.75.
            a = Mathf.Lerp(1, 0, ( Time.time - start ) / time);
            color.a     = a;
            image.color = color;
            yield return new WaitForEndOfFrame();
        }

        // The last frame in the loop can leave a small alpha, so this forces exactly 0, which also
        // lets RotateIndicator exit.
        image.color = Color.clear;

        yield return new WaitForEndOfFrame();
    }

    IEnumerator RotateIndicator()
    {
        float start = Time.time;
        float zRotation = 0;
        Vector3 rotation = indicator.transform.rotation.eulerAngles;
        float t = 0;
        while (indicator.color.a > 0) {
            t = ( Time.time - start ) / indicatorRotationTime;
            // Restarting the timer at t = 1 makes each turn last indicatorRotationTime and begin
            // again from 360.
            if (t >= 1) {
                t = 1;
                start = Time.time;
            }

            // Eased in and out, so each turn starts and ends slowly.
            zRotation = Mathf.Lerp(360, 0, Easing.Exponential.InOut(t));
            rotation.z = zRotation;

            indicator.transform.rotation = Quaternion.Euler(rotation);

            yield return new WaitForEndOfFrame();
        }
    }
}
