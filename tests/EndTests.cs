/*
 * Plays whole matches against a second game process started by Play.Client with a
 * newline-separated script of waits, clicks and axis or key input, then waits on scene state with
 * Play.Until and Play.Seconds. The tests cover losing, winning as the last player in the room, a
 * fresh match after a win or after leaving the lobby, another client's input showing on his remote
 * Player, and remote copies of ability components acting on flags set on them.
 */
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class EndTests
{
    [Fact]
    public void PlayerWhoseHealthRunsOutLosesLeavesAndSeesTheEndWithHisOwnPlayer()
    {
        Process other = Play.Client("wait 1\nclick Lobby StartSearchingGame\nwait 2\nshow Info\nwait 6\nquit\n");
        Play.Expect(other, "Spiel gefunden!");
        Play.FindGame();
        Player player = Play.Ready();
        Assert.Equal(2, Object.FindObjectsOfType<Player>().Length);
        Transform pillars = Object.FindObjectOfType<SpawnGroup>().transform;
        // The first two SpawnGroup children must stand 6 units apart; the 3 is xUnit's decimal
        // precision, not a distance.
        Assert.Equal(6, (pillars.GetChild(0).position - pillars.GetChild(1).position).magnitude, 3);
        // Damage of 100 must end this player's life at once, since lebendig and the Lost state are
        // checked with no frame waited.
        player.Damage(100);
        Assert.False(Game.instance.lebendig);
        Assert.Equal(State.Lost, GameManager.instance.state);
        // After the End object appears and the room is left, the asserts below expect the title
        // and data texts at full alpha once those 3 seconds have passed.
        Play.Until(() => GameObject.Find("End") != null && PhotonNetwork.room == null);
        Play.Seconds(3);
        End end = Play.Get<End>("End");
        Assert.Equal(1, end.title.color.a);
        Assert.All(end.data, text => Assert.Equal(1, text.color.a));
        Assert.Equal(new Vector2(600, 300), end.dataField.sizeDelta);
        Assert.Equal(new Vector3(0, 2, 0), player.transform.position);
        Assert.Single(Object.FindObjectsOfType<Player>());

        Play.Run("click End OnExit");
        Play.Seconds(3);
        Assert.True(Play.Get<MainMenu>("MainMenu").show);
        // Waiting for the other process to finish its script keeps it from running on into the
        // next test.
        other.WaitForExit();
    }

    [Fact]
    public void LastPlayerLeftInTheRoomWinsAndTheNextMatchStartsAfresh()
    {
        Play.FindGame();
        Process other = Play.Client("wait 1\nclick Lobby StartSearchingGame\nwait 8\nquit\n");
        Play.Until(() => PhotonNetwork.room.PlayerCount == 2, 30);
        Play.Run("type Input Anna");
        Play.Run("click Lobby Ready");
        Play.Until(() => GameManager.instance.state == State.Game);
        Assert.Equal(2, GameManager.instance.playerCount);
        // The other client's script quits after its waits, leaving this player alone in the room,
        // and WinCoreo is awaited with the longer limit of 30.
        Play.Until(() => GameObject.Find("WinCoreo") != null, 30);
        other.WaitForExit();

        Transform podest = GameObject.Find("Podest").transform;
        // The rotation saved here is compared after 3 seconds to see the podest turning; comparing
        // eulerAngles goes through Vector3.Equals, which counts values within 1e-5 as equal.
        Quaternion turned = podest.rotation;
        Play.Seconds(3);
        Assert.Equal(new Vector3(0, 3, -8), Play.Get<Camera>("Camera").transform.position);
        Assert.Equal(0, Play.Get<CameraFade>("Camera").mat.GetFloat("_Value"));
        Assert.Equal(new Vector3(0, 2, 0), PlayerManager.LocalPlayerInstance.transform.position);
        Assert.NotEqual(turned.eulerAngles, podest.rotation.eulerAngles);

        Play.Run("click WinCoreo OnExit");
        Play.Seconds(3);
        Assert.True(Play.Get<MainMenu>("MainMenu").show);

        // A second search after the win must again give a two-player match, so no Player from the
        // finished match may carry over.
        Play.Run("click Lobby StartSearchingGame");
        Play.Until(() => Play.Get<Lobby>("Lobby").gameFound);
        other = Play.Client("wait 1\nclick Lobby StartSearchingGame\nwait 8\nquit\n");
        Play.Until(() => PhotonNetwork.room.PlayerCount == 2, 30);
        Play.Ready();
        Play.Seconds(1);
        Assert.Equal(State.Game, GameManager.instance.state);
        Assert.Equal(2, Object.FindObjectsOfType<Player>().Length);
        other.WaitForExit();
    }

    [Fact]
    public void AfterLeavingTheLobbyTheNextMatchHoldsOnlyTheNewPlayer()
    {
        Play.FindGame();
        Play.Run("click Lobby LeaveLobby");
        Play.Seconds(0.1f);
        Play.Run("click Lobby StartSearchingGame");
        Play.Until(() => Play.Get<Lobby>("Lobby").gameFound);
        Player player = Play.Ready();
        Play.Seconds(1);
        Assert.Equal(State.Game, GameManager.instance.state);
        Assert.Single(Object.FindObjectsOfType<Player>());
        // After leaving the lobby and searching again, the match must hold only this player,
        // placed at (3, 1, 0).
        Assert.Equal(new Vector3(3, 1, 0), player.transform.position);
    }

    [Fact]
    public void WhatTheOtherClientDoesShowsHereUntilHeLeaves()
    {
        Play.FindGame();
        // The script moves right, presses Space, stops and leaves the lobby; the Untils below
        // follow those steps in order on this side.
        Process other = Play.Client("wait 1\nclick Lobby StartSearchingGame\nwait 2\naxis Horizontal 1\nkey Space\nwait 1\naxis Horizontal 0\nwait 1\nclick Lobby LeaveLobby\nwait 2\nquit\n");
        Play.Until(() => Remote() != null, 30);
        Player remote = Remote();
        Play.Until(() => remote.transform.position.x > 1);
        Play.Until(() => remote.damageReduction > 0);
        // Once the remote Player is destroyed, remote == null holds through the stub's Object
        // equality.
        Play.Until(() => remote == null);
        other.WaitForExit();
    }

    [Fact]
    public void RemoteCopiesActOnTheSyncedFlags()
    {
        Player player = Play.Match();
        Player remote = Play.Target(player.transform.position + new Vector3(0, 0, 5));
        // An owner id other than the local player's is set so the target counts as another
        // client's copy, driven only by the flags set below.
        remote.photonView.ownerId = PhotonNetwork.player.ID + 1;
        Earth earth = remote.transform.Find("Earth").GetComponent<Earth>();
        earth.gameObject.SetActive(true);
        Fire fire = remote.transform.Find("Fire").GetComponent<Fire>();
        Fists fists = remote.transform.Find("Fists").GetComponent<Fists>();
        Play.Seconds(0.1f);
        earth.earthing = true;
        fists.punching = true;
        Play.Seconds(1);
        // The flags alone must block the copy's movement and spawn the first brick, while the
        // local player's health stays at 100.
        Assert.True(remote.GetComponent<PlayerMovement>().blockMovement);
        Assert.NotNull(GameObject.Find("Brick0(Clone)"));
        Assert.Equal(100, player.health);
        Assert.True(fists.transform.Find("Left").gameObject.activeSelf || fists.transform.Find("Right").gameObject.activeSelf);

        fire.gameObject.SetActive(true);
        Play.Seconds(0.1f);
        fire.firing = true;
        Play.Seconds(0.1f);
        Assert.True(fire.transform.Find("Weapon").gameObject.activeSelf);
        Play.Seconds(0.5f);
        fire.firing = false;
        Play.Seconds(1);
        Assert.False(fire.transform.Find("Weapon").gameObject.activeSelf);

        // One attack sent by the owner is played once.
        Air air = remote.transform.Find("Air").GetComponent<Air>();
        air.gameObject.SetActive(true);
        Play.Seconds(0.1f);
        // Sync delivers the value as one received update; true then false sent once must play the
        // attack once, so the weapon's x scale is back to 0 after 6 seconds.
        Sync(air, true);
        Play.Seconds(0.5f);
        Transform weapon = air.transform.Find("Weapon");
        Assert.True(weapon.localScale.x > 0);
        Sync(air, false);
        Play.Seconds(6);
        Assert.Equal(0, weapon.localScale.x);
    }

    /// <summary>What the owner's client sends for a remote copy's component, read as the network reads it.</summary>
    static void Sync(IPunObservable observed, bool value)
    {
        PhotonStream stream = new PhotonStream();
        stream.SendNext(value);
        observed.OnPhotonSerializeView(stream, new PhotonMessageInfo());
    }

    static Player Remote()
    {
        // Gives the first Player whose view is not mine, or null, which is why tests poll it while
        // the other client joins.
        foreach (Player p in Object.FindObjectsOfType<Player>())
            if (!p.photonView.isMine) return p;
        return null;
    }
}
