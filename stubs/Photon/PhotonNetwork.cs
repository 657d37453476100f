// Stand-in for the Photon Unity Networking client's PhotonNetwork: connects to the server
// stand-in (address from PHOTON_SERVER, default localhost:5055), joins and creates rooms,
// instantiates over the network and sends what the views observe about ten times a second.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// Keeps all connection, room and view state in static fields. A reader thread queues incoming
/// frames, and Service, run once a frame by PhotonHandler, handles callbacks, sends and the queue
/// on the game's thread. Unlike PUN, leaving a room here destroys only other players' objects and
/// keeps this client's own, and OnLeftRoom and OnDisconnectedFromPhoton are never broadcast.
/// </summary>
public static class PhotonNetwork
{
    public static IPunPrefabPool PrefabPool;
    public static Room room { get; private set; }
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer { ID = -1, NickName = "" };
    public static bool connected { get { return stream != null; } }

    static Stream stream;
    static GameObject handler;
    static ConcurrentQueue<byte[]> incoming = new ConcurrentQueue<byte[]>();
    static Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static bool justConnected;
    static int leaveFrame = -1;
    static int lastViewId;
    static int earlierObjects;
    static float nextSend;
    static (int viewId, int owner)? pending;

    public static string playerName
    {
        get { return player.NickName; }
        set
        {
            player.NickName = value;
            Send(Protocol.Frame(Protocol.Nick, w => w.Write(value)));
        }
    }

    static void Send(byte[] frame)
    {
        if (stream != null) Protocol.Send(stream, frame);
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected) return false;
        string address = Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "localhost:5055";
        string[] parts = address.Split(':');
        try
        {
            stream = new TcpClient(parts[0], int.Parse(parts[1])).GetStream();
        }
        catch (Exception e)
        {
            Debug.LogWarning("Photon: cannot connect to " + address + ": " + e.Message);
            return false;
        }
        Stream connection = stream;
        new Thread(() => Receive(connection)) { IsBackground = true }.Start();
        handler = new GameObject("PhotonMono");
        handler.AddComponent<PhotonHandler>();
        justConnected = true;
        if (player.NickName.Length > 0) playerName = player.NickName;
        return true;
    }

    static void Receive(Stream connection)
    {
        byte[] frame;
        while ((frame = Protocol.Read(connection)) != null) incoming.Enqueue(frame);
    }

    /// <summary>
    /// Always returns true and sends only when connected, whereas PUN returns false when the client
    /// is not ready on the master server.
    /// </summary>
    public static bool JoinRandomRoom()
    {
        Send(Protocol.Frame(Protocol.JoinRandom, null));
        return true;
    }

    public static bool CreateRoom(string roomName)
    {
        Send(Protocol.Frame(Protocol.Create, w => w.Write(roomName ?? "")));
        return true;
    }

    /// <summary>The others' objects go at once; the room itself is gone after the server's round trip, two frames later.</summary>
    public static void LeaveRoom()
    {
        Send(Protocol.Frame(Protocol.Leave, null));
        leaveFrame = Time.frameCount;
        DestroyViews(owner => owner != player.ID);
    }

    public static void Disconnect()
    {
        if (stream != null) stream.Close();
        stream = null;
        LeftRoom();
        views.Clear();
        player.ID = -1;
        UnityEngine.Object.Destroy(handler);
        incoming.Clear();
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (room == null)
        {
            Debug.LogWarning("Photon: Instantiate needs a room");
            return null;
        }
        int viewId = player.ID * 1000 + ++lastViewId;
        Send(Protocol.Frame(Protocol.Relay, w =>
        {
            w.Write(true);
            w.Write('I');
            w.Write(prefabName);
            w.Write(viewId);
            Write(w, position);
            Write(w, rotation);
        }));
        return Make(prefabName, viewId, player.ID, position, rotation);
    }

    static GameObject Make(string prefabName, int viewId, int owner, Vector3 position, Quaternion rotation)
    {
        pending = (viewId, owner);
        GameObject go = PrefabPool.Instantiate(prefabName, position, rotation);
        pending = null;
        views[viewId] = go.GetComponent<PhotonView>();
        return go;
    }

    /// <summary>Gives the view that a network instantiation makes its id and owner, before the other Awakes.</summary>
    internal static void TakeInstantiation(PhotonView view)
    {
        if (pending == null) return;
        view.viewID = pending.Value.viewId;
        view.ownerId = pending.Value.owner;
        pending = null;
    }

    internal static PhotonPlayer Owner(int id)
    {
        if (id == player.ID) return player;
        return room != null && room.players.TryGetValue(id, out PhotonPlayer p) ? p : null;
    }

    /// <summary>Once a frame on the game's thread: callbacks, the views' updates, then incoming messages.</summary>
    internal static void Service()
    {
        if (justConnected)
        {
            justConnected = false;
            Engine.Broadcast("OnConnectedToMaster");
        }
        if (leaveFrame >= 0 && Time.frameCount > leaveFrame + 1)
        {
            leaveFrame = -1;
            LeftRoom();
        }
        if (room != null && Time.time >= nextSend)
        {
            nextSend = Time.time + 0.1f;
            foreach (PhotonView view in new List<PhotonView>(views.Values))
                if (view != null && view.isMine && view.gameObject.activeInHierarchy) SendView(view);
        }
        byte[] frame;
        // A new object waits a frame for its Start before more messages reach it.
        while (incoming.TryDequeue(out frame))
            if (!Handle(new BinaryReader(new MemoryStream(frame)))) break;
    }

    static bool Handle(BinaryReader r)
    {
        switch (r.ReadByte())
        {
            case Protocol.Joined:
                // A room left just before is gone before the new one comes.
                if (leaveFrame >= 0)
                {
                    leaveFrame = -1;
                    LeftRoom();
                }
                player.ID = r.ReadInt32();
                r.ReadString();
                room = new Room();
                for (int n = r.ReadInt32(); n > 0; n--) AddPlayer(r);
                // The room's objects come first, so every client makes them in the same order.
                earlierObjects = r.ReadInt32();
                if (earlierObjects == 0) Engine.Broadcast("OnJoinedRoom");
                break;
            case Protocol.JoinFailed:
                Engine.Broadcast("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
                break;
            case Protocol.PlayerJoined:
                if (room != null) AddPlayer(r);
                break;
            case Protocol.Nick:
                PhotonPlayer named = Owner(r.ReadInt32());
                if (named != null) named.NickName = r.ReadString();
                break;
            case Protocol.PlayerLeft:
                int actor = r.ReadInt32();
                if (room != null) room.players.Remove(actor);
                DestroyViews(id => id == actor);
                break;
            case Protocol.Relay:
                int sender = r.ReadInt32();
                if (room == null) break;
                if (r.ReadChar() == 'I')
                {
                    Make(r.ReadString(), r.ReadInt32(), sender, ReadVector(r), ReadQuaternion(r));
                    if (earlierObjects > 0 && --earlierObjects == 0) Engine.Broadcast("OnJoinedRoom");
                    return false;
                }
                if (views.TryGetValue(r.ReadInt32(), out PhotonView view) && view != null) ReadView(view, r);
                break;
        }
        return true;
    }

    static void AddPlayer(BinaryReader r)
    {
        PhotonPlayer p = new PhotonPlayer { ID = r.ReadInt32(), NickName = r.ReadString() };
        room.players[p.ID] = p.ID == player.ID ? player : p;
    }

    /// <summary>The others' objects go; this client's own stay with it.</summary>
    static void LeftRoom()
    {
        room = null;
        DestroyViews(owner => owner != player.ID);
    }

    static void DestroyViews(Predicate<int> byOwner)
    {
        foreach (PhotonView view in new List<PhotonView>(views.Values))
            if (byOwner(view.ownerId))
            {
                views.Remove(view.viewID);
                if (view != null) PrefabPool.Destroy(view.gameObject);
            }
    }

    static void SendView(PhotonView view)
    {
        PhotonStream s = new PhotonStream { isWriting = true };
        foreach (Component c in view.ObservedComponents)
        {
            if (c is Transform t)
            {
                s.SendNext(t.position);
                s.SendNext(t.rotation);
            }
            else ((IPunObservable)c).OnPhotonSerializeView(s, new PhotonMessageInfo());
        }
        Send(Protocol.Frame(Protocol.Relay, w =>
        {
            w.Write(false);
            w.Write('S');
            w.Write(view.viewID);
            w.Write(s.values.Count);
            foreach (object value in s.values) WriteValue(w, value);
        }));
    }

    static void ReadView(PhotonView view, BinaryReader r)
    {
        PhotonStream s = new PhotonStream();
        for (int n = r.ReadInt32(); n > 0; n--) s.values.Add(ReadValue(r));
        foreach (Component c in view.ObservedComponents)
        {
            if (c is Transform t)
            {
                t.position = (Vector3)s.ReceiveNext();
                t.rotation = (Quaternion)s.ReceiveNext();
            }
            else ((IPunObservable)c).OnPhotonSerializeView(s, new PhotonMessageInfo());
        }
    }

    /// <summary>
    /// Only bool, float, Vector3 and Quaternion can be sent, while PUN also serializes ints,
    /// strings, arrays and more; any other value throws here.
    /// </summary>
    static void WriteValue(BinaryWriter w, object value)
    {
        if (value is bool b) { w.Write('b'); w.Write(b); }
        else if (value is float f) { w.Write('f'); w.Write(f); }
        else if (value is Vector3 v) { w.Write('v'); Write(w, v); }
        else if (value is Quaternion q) { w.Write('q'); Write(w, q); }
        else throw new ArgumentException("Photon cannot send " + value);
    }

    static object ReadValue(BinaryReader r)
    {
        switch (r.ReadChar())
        {
            case 'b': return r.ReadBoolean();
            case 'f': return r.ReadSingle();
            case 'v': return ReadVector(r);
            default: return ReadQuaternion(r);
        }
    }

    static void Write(BinaryWriter w, Vector3 v) { w.Write(v.x); w.Write(v.y); w.Write(v.z); }
    static void Write(BinaryWriter w, Quaternion q) { w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
    static Vector3 ReadVector(BinaryReader r) { return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }
    static Quaternion ReadQuaternion(BinaryReader r) { return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }

    /// <summary>The hidden object that services the connection once a frame, across scene loads.</summary>
    class PhotonHandler : UnityEngine.MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            StartCoroutine(Run());
        }

        IEnumerator Run()
        {
            while (true)
            {
                try
                {
                    Service();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
