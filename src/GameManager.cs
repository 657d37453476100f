using UnityEngine;

// This is not a networking manager! It does no networking. We just put stuff in it that 
// we want accessible from multiple scenes.
public class GameManager : MonoBehaviour
{
    public int playerCount;
    public string player;

   /// <summary>
   /// Other scripts write state. The next Update loads the matching scene when it differs from
   /// currentState.
   /// </summary>
   public State state;
    private State currentState;
    public static GameManager instance = null;

    // Use this for initialization
    void Awake()
    {
        // Singleton: a copy arriving with a reloaded scene destroys itself, and the first instance
        // survives scene loads.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // Runs on every Awake, so the count restarts at 0.
        playerCount = 0;

        DontDestroyOnLoad(gameObject);

    }

    

    // Update is called once per frame
    void Update()
    {
        CheckAndApplyState();

    }

    private void CheckAndApplyState()
    {
        // currentState starts at the enum's zero value, so a state left at that value loads
        // nothing until it changes.
        if (currentState != state)
        {
            Debug.Log("New State detected");
            if (state == State.Information)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Information");
            }
            else if (state == State.Configuration)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Configuration");

            }
            else if (state == State.Game)
            {
               
                UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
             

            }
            else if(state == State.Win)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Win");
            }
            else if(state == State.Lost)
            {
                // State.Lost loads the scene named "End".
                UnityEngine.SceneManagement.SceneManager.LoadScene("End");
            }
        }
        // Recorded every frame, so each change loads at most once. A state with no branch is
        // recorded without a load.
        currentState = state;

    }
}
