using UnityEngine;

public class Loader : MonoBehaviour 
{
    public State defaultState;
    
    public GameManager gameManager;

    public GameObject cam;
    public GameObject defaultPlayer;

    // Use this for initialization
    void Awake () 
	{
        //Check if GameManager has already been assigned to static variable GameManager.instance or if it's still null

        if (GameManager.instance == null)
        { 
			//Instantiate gameManager prefab
			Instantiate (gameManager);
		}
	
	}
	void Start ()
    {
        if(cam != null)
        {
            // The camera is turned off before the search, so FindGameObjectWithTag, which skips
            // inactive objects, cannot find it.
            cam.SetActive(false);
            GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            // No MainCamera means the scene was opened directly. It then uses its own camera and
            // default state.
            if(mainCamera == null)
            {
                cam.SetActive(true);
                // GameManager loads the scene for this state on its next Update if it differs from
                // the current one.
                GameManager.instance.state = defaultState;
            }
            else
            {
                // When loaded into a running game, the camera goes to the Game object and
                // defaultPlayer is hidden. A Game-tagged object with Game must exist.
                GameObject.FindGameObjectWithTag("Game").GetComponent<Game>().SetGameCamera(cam);
                if(defaultPlayer != null)
                {
                    defaultPlayer.SetActive(false);
                }
            }   
        }
        else
        {
            Debug.LogWarning("No Camera attached");
        }
    }
}
