using UnityEngine;



public class PlayerinstantLose : MonoBehaviour
{

    public PlayerinstantLose() 
    {
    }
    // Use this for initialization
    void Start()
    {
        // Needs a Player-tagged object with a Rigidbody. It is placed at (0, 2, 0), and gravity is
        // turned off so it stays there.
        GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>().position = new Vector3(0f, 2f, 0f);
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().useGravity = (false);
    }

    // Update is called once per frame
    void Update()
    {


    }
  
}
