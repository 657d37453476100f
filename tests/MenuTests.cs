/*
 * Boots the menu host through Play.Boot and checks the scenes that follow its game manager's
 * state, the camera intro and fade, the main menu, the lobby panel, the menu sound and the lobby's
 * search and Ready flow. Each test starts from a fresh boot. The lobby test goes through
 * Play.FindGame, which connects to an in-process server and runs frames until a game is found.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StatesLoadTheirScenesAndTheGameManagerOutlivesThem()
    {
        Play.Boot();
        GameManager manager = GameManager.instance;
        Assert.Equal(State.Configuration, manager.state);
        Play.Seconds(0.1f);
        // After the loader's extra menu load, exactly one GameManager exists, so a reload must not
        // add a duplicate.
        Assert.Single(Object.FindObjectsOfType<GameManager>());

        // Setting the state is enough to swap scenes: the win scene loads within 0.1 seconds and
        // the configuration scene is gone.
        manager.state = State.Win;
        Play.Seconds(0.1f);
        Assert.NotNull(GameObject.Find("WinCoreo"));
        Assert.Null(GameObject.Find("Config"));
        Play.Run("click WinCoreo OnExit");
        Play.Seconds(0.1f);
        Assert.NotNull(GameObject.Find("Config"));
        // After going back to configuration, the same manager instance is still in place and no
        // second one has been created.
        Assert.Same(manager, GameManager.instance);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
    }

    [Fact]
    public void IntroFliesTheCameraInFadesAndShowsTheMainMenu()
    {
        Play.Boot();
        Camera camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        Play.Seconds(1);
        // One second in, the fade is still partly on.
        Assert.True(camera.GetComponent<CameraFade>().mat.GetFloat("_Value") > 0);
        Play.Seconds(2);
        // By three seconds in, the camera has reached (0, 2, -10) and the fade has cleared.
        Assert.Equal(new Vector3(0, 2, -10), camera.transform.position);
        Assert.Equal(0, camera.GetComponent<CameraFade>().mat.GetFloat("_Value"));
        MainMenu menu = Play.Get<MainMenu>("MainMenu");
        Assert.True(menu.show);
        Assert.Equal(200, menu.transform.position.x, 3);
        // The menu elements are stacked 80 units apart, centred on 0.
        Assert.Equal(new[] { 80f, 0, -80 }, menu.elements.ConvertAll(e => e.transform.localPosition.y));
    }

    [Fact]
    public void PlayOpensItsPanelAndHideBringsTheMainMenuBack()
    {
        Play.Boot();
        Play.Seconds(3);
        MainMenu menu = Play.Get<MainMenu>("MainMenu");
        RectTransform lobby = (RectTransform)GameObject.Find("Lobby").transform;
        Play.Run("click MainMenu OnPlayPressed");
        Play.Seconds(2);
        Assert.False(menu.show);
        // Opening the lobby slides the menu from x 200 to -200 and opens the lobby to 800 by 600.
        Assert.Equal(-200, menu.transform.position.x, 3);
        Assert.Equal(new Vector2(800, 600), lobby.sizeDelta);
        Assert.Equal(0, Play.Get<Camera>("Camera").rect.x, 3);

        Play.Run("click Lobby Hide");
        Play.Seconds(2);
        Assert.True(menu.show);
        // Hiding the lobby restores the camera viewport's left edge to 400/1920, about 0.208 of
        // the screen width.
        Assert.Equal(400 / 1920f, Play.Get<Camera>("Camera").rect.x, 3);
        Assert.Equal(Vector2.zero, lobby.sizeDelta);

        Play.Run("click MainMenu OnExitPressed");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void MenuSoundIgnoresCallsWhileItsClipPlays()
    {
        Play.Boot();
        MenuSound sound = Play.Get<MenuSound>("MenuSound");
        Play.Run("click MenuSound PlaySound");
        Assert.False(sound.finished);
        Play.Seconds(0.2f);
        // The second call comes 0.2 seconds in, while the clip is still playing, so it is ignored
        // and finished turns true 0.2 seconds later.
        Play.Run("click MenuSound PlaySound");
        Play.Seconds(0.2f);
        Assert.True(sound.finished);
    }

    [Fact]
    public void LobbyFindsAGameAndReadyWithANameStartsTheOutro()
    {
        Play.FindGame();
        Lobby lobby = Play.Get<Lobby>("Lobby");
        Play.Seconds(0.1f);
        Assert.Equal(lobby.textFound, lobby.info.text);
        Assert.Same(lobby.doneSprite, lobby.searchIndicator.sprite);

        Play.Run("click Lobby Ready");
        Play.Seconds(3);
        Assert.Equal(lobby.textFound, lobby.info.text);
        // Ready with no name typed changes neither the info text nor the state.
        Assert.Equal(State.Configuration, GameManager.instance.state);

        Play.Run("type Input Anna");
        Play.Run("click Lobby Ready");
        Assert.Equal(lobby.textReady, lobby.info.text);
        // Play.Until runs frames until the state reaches Game, failing after 20 seconds of real
        // time.
        Play.Until(() => GameManager.instance.state == State.Game);
        Assert.Equal(1, GameManager.instance.playerCount);
        Assert.Equal("Anna", PlayerManager.LocalPlayerInstance.GetComponent<Player>().playerName);
    }
}
