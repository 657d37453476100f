/*
 * On start, gets the sibling ConfigCoreo component and begins its camera intro sequence.
 */
using UnityEngine;

public class Config : MonoBehaviour
{
    private ConfigCoreo coreo;

    public Player[] playerObjects = new Player[6];

    void Start()
    {
        coreo = GetComponent<ConfigCoreo>();
        coreo.StartIntroSequence();
    }
}
