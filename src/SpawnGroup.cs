/*
 * Runs the spawn sequence for every Player in the scene. Start collects and hides the players.
 * StartSpawnSequence places one Spawn pillar per player on a circle around the group's origin and
 * staggers their start times. Update then raises done once every child Spawn reports done. Players
 * are paired with positions in the order FindObjectsOfType returns them.
 */
using UnityEngine;

public class SpawnGroup : MonoBehaviour
{
    public int players = 6;

    Vector3 center = Vector3.zero;
    public float distanceToCenter = 3;

    private Vector3[] positions;

    public float delay = 0.375f;
    public GameObject spawnPrefab;
    public Player[] playerList;

    [HideInInspector]
    public bool done;

    void Start()
    {
        playerList = FindObjectsOfType<Player>();
        players = playerList.Length;
        foreach (Player player in playerList) {
            player.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Done once every pillar the sequence raised has finished sinking.
        if (positions == null || done) {
            // positions stays null until StartSpawnSequence runs; once done is true it is never
            // rechecked.
            return;
        }
        done = true;
        for (int i = 0; i < transform.childCount; i++) {
            done &= transform.GetChild(i).GetComponent<Spawn>().done;
        }
    }

    public void StartSpawnSequence()
    {
        CalculatePositions();
        InitializeSpawns();   
    }

    void CalculatePositions()
    {
        // Sized from the player count found in Start.
        positions = new Vector3[players];

        for (int i = 0; i < players; i++) {
            Debug.Log(Mathf.Cos(( 360 / players )*i)*Mathf.Rad2Deg + " " + Mathf.Sin(( 360 / players )*i)*Mathf.Rad2Deg);
            
            // Places positions on a circle of radius distanceToCenter, 360 / players degrees apart.
            // For example, i = 1 of six players with radius 3 gives (1.5, 0, 2.6).
            float x = Mathf.Cos(360f / players * i * Mathf.Deg2Rad) * distanceToCenter;
            float z = Mathf.Sin(360f / players * i * Mathf.Deg2Rad) * distanceToCenter;
            positions[i] = new Vector3(x, center.y, z);
        }
    }

    void InitializeSpawns()
    {
        for (int i = 0; i < players; i++) {
            // Each pillar is created far off at Vector3.back × 100 as a child facing the centre,
            // and stays there until its rise moves it.
            GameObject spawn = Instantiate(spawnPrefab, Vector3.back * 100, Quaternion.LookRotation(( center - positions[i] ).normalized), transform);

            spawn.GetComponent<Spawn>().player = playerList[i];

            // Delays grow with index; for example, i = 2 gets 0.375 × 2 = 0.75 s, plus Spawn's 0.1
            // s, for 0.85 s.
            spawn.GetComponent<Spawn>().StartSpawning(positions[i], delay * i);
        }
    }
}
