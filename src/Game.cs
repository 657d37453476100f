/*
 * Keeps the scene's game flow in a singleton. Cameras tagged GameCamera1 to GameCamera3 register
 * through SetGameCamera, and SwitchCamera turns the current one off and the chosen one on.
 * StartIntro moves to the first camera, waits until the Stage1Intro animation reports done, then
 * waits on the SpawnGroup sequence. Update declares a win for the local player.
 */
using System.Collections;

using UnityEngine;

public class Game : Photon.MonoBehaviour {

	public static Game instance;

    public GameObject loadingCamera;
    private GameObject cam1, cam2, cam3;

    public GameObject currentCamera;

    public bool lebendig;
    public GameObject ismeiner;
	
	void Awake () {
        lebendig = true;
		instance = this;
	}
	
	void Start () {	
        ismeiner = PlayerManager.LocalPlayerInstance;    
        // The loading camera is the one the first SwitchCamera call deactivates.
        currentCamera = loadingCamera;
	}

    void Update () {
        // A win is declared only when the room is down to one player after a match that had more,
        // while lebendig is still true.
        if (PhotonNetwork.room.PlayerCount == 1 && GameManager.instance.playerCount > 1 && lebendig && ismeiner.GetComponent<Player>().photonView.isMine) {
            GameManager.instance.state = State.Win;
        }
    }

    public void SetGameCamera(GameObject gameCam) {
        if (gameCam.tag == "GameCamera1") {
            cam1 = gameCam;
        } else if (gameCam.tag == "GameCamera2") {
            cam2 = gameCam;
        } else if (gameCam.tag == "GameCamera3") {
            cam3 = gameCam;
        }
    }

    /// <summary>
    /// A stage other than 0, 1 or 2 leaves currentCamera unchanged, so that camera is switched off
    /// and straight back on.
    /// </summary>
    public void SwitchCamera(int stage) {
        currentCamera.SetActive(false);
        if (stage == 0) currentCamera = cam1;
        if (stage == 1) currentCamera = cam2;
        if (stage == 2) currentCamera = cam3;
        currentCamera.SetActive(true);
    }

    public void StartIntro() {
        Debug.Log("Starting Intro");
        SwitchCamera(0);
        StartCoroutine(IntroStage1());
    }

    IEnumerator IntroStage1() {
        Debug.Log("Starting Stage 1 Intro animation");
        Stage1Intro intro = FindObjectOfType<Stage1Intro>();
        intro.StartIntro();
        while (!intro.done) {
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("Stage 1 Intro animation done");
        StartCoroutine(SpawnPlayers());
    }

    IEnumerator SpawnPlayers() {
        Debug.Log("Starting Spawning Players");
        SpawnGroup spawns = FindObjectOfType<SpawnGroup>();
        spawns.StartSpawnSequence();
        while (!spawns.done) {
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("Done Starting Spawning Players");
    }	
}
