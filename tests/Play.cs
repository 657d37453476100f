using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the host as a user does: its scenes, its commands, its frames.</summary>
static class Play
{
    static Server server;

    public static void Boot()
    {
        PhotonNetwork.Disconnect();
        Scenes.Boot();
        // The Loader's default state loads the menu once more.
        Seconds(0.05f);
    }

    public static void Run(string command)
    {
        Program.Run(command, 0);
    }

    public static void Seconds(float seconds)
    {
        for (float t = 0; t < seconds; t += 1 / 60f) Engine.Frame(1 / 60f);
    }

    /// <summary>Runs frames until the condition holds, at most that many seconds of real time.</summary>
    public static void Until(Func<bool> condition, float seconds = 20)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < seconds)
        {
            Engine.Frame(1 / 60f);
            Thread.Sleep(1);
        }
        Assert.True(condition());
    }

    public static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>A fresh client, connected to the server stand-in, that has found a game.</summary>
    public static void FindGame()
    {
        Serve();
        Boot();
        Seconds(3);
        Run("click Lobby StartSearchingGame");
        Until(() => Get<Lobby>("Lobby").gameFound);
    }

    /// <summary>The server stand-in, in this process, that this client and the others reach.</summary>
    static void Serve()
    {
        if (server == null) server = new Server(0);
        Environment.SetEnvironmentVariable("PHOTON_SERVER", "localhost:" + server.Port);
    }

    /// <summary>Through lobby, Ready and loading into the match, until the players stand on their pillars.</summary>
    public static Player Match()
    {
        FindGame();
        return Ready();
    }

    /// <summary>From a found game: a name, Ready and loading, until the players stand on their pillars.</summary>
    public static Player Ready()
    {
        Run("type Input Anna");
        Run("click Lobby Ready");
        Until(() => UnityEngine.Object.FindObjectOfType<SpawnGroup>() != null && UnityEngine.Object.FindObjectOfType<SpawnGroup>().done);
        return Player();
    }

    public static Player Player()
    {
        GameObject local = PlayerManager.LocalPlayerInstance;
        return local != null && local.activeInHierarchy ? local.GetComponent<Player>() : null;
    }

    /// <summary>Another player's body beside the local one: a copy from the host's prefab pool.</summary>
    public static Player Target(Vector3 position)
    {
        GameObject local = PlayerManager.LocalPlayerInstance;
        GameObject target = PhotonNetwork.PrefabPool.Instantiate("Player", position, Quaternion.identity);
        target.GetComponent<PlayerMovement>().enabled = false;
        PlayerManager.LocalPlayerInstance = local;
        return target.GetComponent<Player>();
    }

    /// <summary>Takes the target out of reach for a frame and back; the damage he takes in the second after.</summary>
    public static float DamageAfterSteppingOutAndIn(Player target)
    {
        target.transform.position += new Vector3(10, 0, 0);
        Seconds(1 / 60f);
        target.transform.position -= new Vector3(10, 0, 0);
        float health = target.health;
        Seconds(1);
        return health - target.health;
    }

    /// <summary>Puts the mouse straight above the player on screen, so he turns to face world forward.</summary>
    public static void AimForward(Player player)
    {
        Vector3 screen = Game.instance.currentCamera.GetComponent<Camera>().WorldToScreenPoint(player.transform.position);
        Run(FormattableString.Invariant($"mouse {screen.x} {screen.y + 300}"));
        Seconds(1);
    }

    /// <summary>A second client: the host program in its own process, fed these commands.</summary>
    public static Process Client(string commands)
    {
        Serve();
        string dll = Path.Combine(Path.GetDirectoryName(typeof(Scenes).Assembly.Location), "Example.dll");
        Process client = Process.Start(new ProcessStartInfo("dotnet", dll) { RedirectStandardInput = true, RedirectStandardOutput = true });
        client.StandardInput.Write(commands);
        client.StandardInput.Close();
        return client;
    }

    /// <summary>Reads what that client prints until a line holds the text.</summary>
    public static void Expect(Process client, string text)
    {
        string line;
        while ((line = client.StandardOutput.ReadLine()) != null && !line.Contains(text)) { }
        Assert.NotNull(line);
    }
}
