/*
 * Drives matchmaking over Photon. StartSearchingGame starts the spinner and either joins a random
 * room or connects first, after which OnConnectedToMaster joins one. A failed random join creates
 * a new room. OnJoinedRoom spawns the networked player and flips the flags, which ends the
 * SearchGame loop and shows the found state. Ready only proceeds once a room is joined and a name
 * is typed.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;

public class Lobby : Photon.PunBehaviour
{
	public bool isSearching;
	public bool gameFound;

	public Image searchIndicator;
	public Sprite searchSprite;
	public Sprite doneSprite;

	public Text info;
	public Text input;

	public string textSearching = "Spiel wird gesucht ...";
	public string textFound = "Spiel gefunden!";
	public string textReady = "Warte auf andere Spieler ...";

	// Use this for initialization
	void Start () {
		
	}

	public void StartSearchingGame()
	{
		isSearching = true;
		StartCoroutine(SearchGame());
		if(PhotonNetwork.connected)
		{
			// A room still held from a finished match is left first.
			if(PhotonNetwork.room != null)
			{
				PhotonNetwork.LeaveRoom();
			}
			PhotonNetwork.JoinRandomRoom();
		}
		else
		{
			// The string is Photon's game version; only clients using the same value meet in
			// rooms.
			PhotonNetwork.ConnectUsingSettings("1");
		}
	}

	public override void OnConnectedToMaster()
	{
		PhotonNetwork.JoinRandomRoom();
	}

	public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		PhotonNetwork.CreateRoom(null);
	}

	public override void OnJoinedRoom()
	{
		// A player kept from an earlier room gives way to the new one.
		if(PlayerManager.LocalPlayerInstance != null)
		{
			Destroy(PlayerManager.LocalPlayerInstance);
		}
		PhotonNetwork.Instantiate("Player", Vector3.zero, Quaternion.identity, 0);
		gameFound = true;
		isSearching = false;
	}

	public void LeaveLobby()
	{
		isSearching = false;
		// Clearing gameFound keeps SearchGame from showing the found state when its loop ends.
		gameFound = false;
		PhotonNetwork.LeaveRoom();
	}

	IEnumerator SearchGame()
	{
		RectTransform indicatorTransform = searchIndicator.GetComponent<RectTransform>();

		searchIndicator.sprite = searchSprite;
		info.text = textSearching;

		while(isSearching)
		{
			// The spinner turns -60 degrees per second, clockwise, making one full turn every six
			// seconds.
			indicatorTransform.RotateAround(indicatorTransform.position, Vector3.forward, -60 * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}

		if(gameFound)
		{
			indicatorTransform.rotation = Quaternion.Euler(Vector3.zero);
			searchIndicator.sprite = doneSprite;
			info.text = textFound;
		}
	}

	public void Ready()
	{
		if(gameFound && input.text.Length > 0)
		{
			info.text = textReady;
			PhotonNetwork.playerName = input.text;
			UnityEngine.Object.FindObjectOfType<ConfigCoreo>().StartOutroSequence();
		}
	}
}
