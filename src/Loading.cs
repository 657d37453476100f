/*
 * Loads the three stage scenes additively and then hands over from the loading screen to the game
 * intro. Load waits on the done flag that LoadStages sets after the last scene finishes. When
 * forceLoadingTime is on, Load also waits until minLoadingTime seconds have passed. Scenes load
 * strictly one after another.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class Loading : MonoBehaviour
{
    public bool forceLoadingTime;
    private bool done;

    public Game game;
    public LoadingUI loadingUI;

    public float minLoadingTime = 3;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        StartCoroutine(LoadStages());

        float startTime = Time.time;

        // For example, with forceLoadingTime on and minLoadingTime 3, stages that finish after 1.2
        // s still keep this loop waiting until 3 s.
        while (!done || ( forceLoadingTime && ( Time.time - startTime < minLoadingTime )) ) {
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("Loading Ended");
        loadingUI.EndUI();
        game.StartIntro();

        yield return new WaitForEndOfFrame();
    }

    IEnumerator LoadStages()
    {
        float loadingStarted = Time.time;

        AsyncOperation async = SceneManager.LoadSceneAsync("Stage1", LoadSceneMode.Additive);
        while (!async.isDone) {
            yield return new WaitForEndOfFrame();
        }

        async = SceneManager.LoadSceneAsync("Stage2", LoadSceneMode.Additive);
        while (!async.isDone) {
            yield return new WaitForEndOfFrame();
        }

        async = SceneManager.LoadSceneAsync("Stage3", LoadSceneMode.Additive);
        while (!async.isDone) {
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("All Stages loaded in " + ( Time.time - loadingStarted ) + " seconds");

        // Set only after all three scenes report isDone, which releases the wait in Load.
        done = true;

        yield return new WaitForEndOfFrame();

    }
}
