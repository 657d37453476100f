/*
 * Runs the win-scene intro. On Start it finds the MainCamera and slides it from
 * cameraIntroPosition to cameraTargetPosition with a sine ease-out. At the same time it fades a
 * full-screen overlay of fadeIntroColor from 1 to 0 through the camera's CameraFade material.
 * OnExit sets the shared game state to Configuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinCoreo : MonoBehaviour
{
    public float cameraInAnimationTime;
    public float fadeInTime;
    public float fadeOutTime;
    public Vector3 cameraTargetPosition;
    public Vector3 cameraIntroPosition;
    public Color fadeIntroColor;
    private Camera cam;
    private CameraFade camFade;

    private void Start()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        camFade = cam.GetComponent<CameraFade>();
        StartIntroSequence();
    }

    public void StartIntroSequence()
    {
        StartCoroutine(AnimateCameraPosition(cameraIntroPosition, cameraTargetPosition, cameraInAnimationTime));
        // The fade and the camera move run as separate coroutines, each with its own duration.
        StartCoroutine(FadeScreen(fadeIntroColor, 1f, 0, fadeInTime));
    }

    private IEnumerator AnimateCameraPosition(Vector3 fromV, Vector3 toV, float time)
    {
        float start = Time.time;
        float t = 0;
        Vector3 newPosition = Vector3.zero;
        while (t < 1)
        {
            t = (Time.time - start) / time;
            if (t > 1)
            {
                t = 1;
            }
            // The ease-out starts fast and slows; e.g. t=0.5 gives sin(pi/4) ≈ 0.71, so the camera
            // covers 71% of the path halfway through.
            newPosition = Vector3.Lerp(fromV, toV, Easing.Sinusoidal.Out(t));
            cam.transform.position = newPosition;
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator FadeScreen(Color color, float fromF, float toF, float time)
    {
        float start = Time.time;
        float t = 0;
        float value = 0f;
        // The color is set once, and only _Value changes per frame.
        camFade.mat.color = color;
        while (t < 1)
        {
            t = (Time.time - start) / time;
            if (t > 1)
            {
                t = 1;
            }
            value = Mathf.Lerp(fromF, toF, Easing.Linear(t));
            camFade.mat.SetFloat("_Value", value);
            yield return new WaitForEndOfFrame();
        }
    }

    public void OnExit()
    {
        // GameManager's Update sees the state change and loads the Configuration scene.
        GameManager.instance.state = State.Configuration;
    }

}
