/*
 * Runs the configuration screen's camera choreography. The intro moves the camera from the intro
 * position to the target position while driving the fade material's _Value from 1 to 0. The outro
 * moves it from the target to the outro position while driving _Value from 0 to 1. Each sequence
 * starts two coroutines that run side by side, both timed by Time.time and stepped once per end of
 * frame. Awake caches the camera tagged MainCamera and its CameraFade, and both coroutines rely on
 * that cache.
 */
using UnityEngine;
using System.Collections;

public class ConfigCoreo : MonoBehaviour
{

    private Camera cam;
    private CameraFade camFade;

    public float cameraInAnimationTime;
    public float cameraOutAnimationTime;

    public float fadeInTime;
    public float fadeOutTime;

    public Vector3 cameraTargetPosition;
    public Vector3 cameraIntroPosition;
    public Vector3 cameraOutroPosition;

    public Color fadeIntroColor;
    public Color fadeOutroColor;

    public MainMenu mainMenu;

    void Awake()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        camFade = cam.GetComponent<CameraFade>();
    }

    public void StartIntroSequence()
    {
        StartCoroutine(AnimateCameraPosition(cameraIntroPosition, cameraTargetPosition, cameraInAnimationTime));
        StartCoroutine(FadeScreen(fadeIntroColor, 1, 0, fadeInTime));
    }

    public void StartOutroSequence()
    {
        StartCoroutine(AnimateCameraPosition(cameraTargetPosition, cameraOutroPosition, cameraOutAnimationTime));
        StartCoroutine(FadeScreen(fadeOutroColor, 0, 1, fadeOutTime));
    }

    IEnumerator AnimateCameraPosition(Vector3 fromV, Vector3 toV, float time)
    {
        float start = Time.time;
        float t = 0;

        Vector3 newPosition = Vector3.zero;

        // t is the elapsed fraction of time, clamped so the last frame lands exactly on toV; for
        // example, with time 2, one second in gives t = 0.5 before easing.
        while (t < 1) {
            t = ( Time.time - start ) / time;
            if (t > 1)
                t = 1;
            newPosition = Vector3.Lerp(fromV, toV, Easing.Sinusoidal.Out(t));
            cam.transform.position = newPosition;

            // Only a run that ends on cameraOutroPosition hands off to the game: it counts the
            // Player-tagged objects and switches the state to Game.
            if (t == 1 && toV == cameraOutroPosition) {
                GameManager.instance.playerCount = GameObject.FindGameObjectsWithTag("Player").Length;
                GameManager.instance.state       = State.Game;
            }
            yield return new WaitForEndOfFrame();
        }

        // Runs after either sequence finishes, so the main menu is shown at the end of the outro
        // as well as the intro.
        mainMenu.Show();
    }

    IEnumerator FadeScreen(Color color, float fromF, float toF, float time)
    {
        float start = Time.time;
        float t = 0;

        float value = 0;

        // The colour is set once per fade; only _Value changes per frame.
        camFade.mat.color = color;

        while (t < 1) {
            t = ( Time.time - start ) / time;
            if (t > 1)
                t = 1;

            value = Mathf.Lerp(fromF, toF, Easing.Linear(t));
            camFade.mat.SetFloat("_Value", value);
            yield return new WaitForEndOfFrame();
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
