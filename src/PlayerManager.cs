using UnityEngine;

public class PlayerManager : Photon.MonoBehaviour
{
    public static GameObject LocalPlayerInstance;

    void Awake()
    {
        if (photonView.isMine)
        {
            LocalPlayerInstance = gameObject;
        }
        else
        {
            // The owner's client moves this player; here he follows what it sends.
            GetComponent<PlayerMovement>().enabled = false;
        }
        // The players are kept from the lobby through the match to the last screen.
        DontDestroyOnLoad(gameObject);
    }
}
