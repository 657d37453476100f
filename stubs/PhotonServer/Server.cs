// Stand-in for the Photon server: listens on loopback only (port from PHOTON_SERVER, default
// 5055), keeps rooms of up to 6 players and relays between the clients of a room. What a client
// instantiates is kept for the room's late joiners until that client leaves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class Server
{
    class Client
    {
        public Stream stream;
        public int actor;
        public string nick = "";
        public Room room;
    }

    class Room
    {
        public string name;
        public int lastActor;
        public List<Client> clients = new List<Client>();
        public List<KeyValuePair<int, byte[]>> cached = new List<KeyValuePair<int, byte[]>>();
    }

    const int MaxPlayers = 6;
    readonly List<Room> rooms = new List<Room>();
    readonly TcpListener listener;

    public Server(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public static void Main(string[] args)
    {
        string address = Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "localhost:5055";
        Server server = new Server(int.Parse(address.Substring(address.LastIndexOf(':') + 1)));
        Console.WriteLine("Photon server stand-in listening on 127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }

    void Accept()
    {
        while (true)
        {
            Client client = new Client { stream = listener.AcceptTcpClient().GetStream() };
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    void Serve(Client client)
    {
        byte[] frame;
        while ((frame = Protocol.Read(client.stream)) != null)
            lock (rooms) Handle(client, new BinaryReader(new MemoryStream(frame)), frame);
        lock (rooms) Leave(client);
    }

    void Handle(Client client, BinaryReader r, byte[] frame)
    {
        switch (r.ReadByte())
        {
            case Protocol.JoinRandom:
                Room open = rooms.Find(room => room.clients.Count < MaxPlayers);
                if (open != null) Join(client, open);
                else Protocol.Send(client.stream, Protocol.Frame(Protocol.JoinFailed, null));
                break;
            case Protocol.Create:
                string name = r.ReadString();
                Room created = new Room { name = name.Length > 0 ? name : Guid.NewGuid().ToString() };
                rooms.Add(created);
                Join(client, created);
                break;
            case Protocol.Nick:
                client.nick = r.ReadString();
                if (client.room != null)
                    SendOthers(client, Protocol.Frame(Protocol.Nick, w => { w.Write(client.actor); w.Write(client.nick); }));
                break;
            case Protocol.Leave:
                Leave(client);
                break;
            case Protocol.Relay:
                if (client.room == null) break;
                bool cache = r.ReadBoolean();
                byte[] relayed = Protocol.Frame(Protocol.Relay, w =>
                {
                    w.Write(client.actor);
                    w.Write(frame, 2, frame.Length - 2);
                });
                if (cache) client.room.cached.Add(new KeyValuePair<int, byte[]>(client.actor, relayed));
                SendOthers(client, relayed);
                break;
        }
    }

    void Join(Client client, Room room)
    {
        Leave(client);
        client.room = room;
        client.actor = ++room.lastActor;
        room.clients.Add(client);
        Protocol.Send(client.stream, Protocol.Frame(Protocol.Joined, w =>
        {
            w.Write(client.actor);
            w.Write(room.name);
            w.Write(room.clients.Count);
            foreach (Client c in room.clients)
            {
                w.Write(c.actor);
                w.Write(c.nick);
            }
            w.Write(room.cached.Count);
        }));
        foreach (KeyValuePair<int, byte[]> instantiation in room.cached)
            Protocol.Send(client.stream, instantiation.Value);
        SendOthers(client, Protocol.Frame(Protocol.PlayerJoined, w => { w.Write(client.actor); w.Write(client.nick); }));
    }

    void Leave(Client client)
    {
        Room room = client.room;
        if (room == null) return;
        client.room = null;
        room.clients.Remove(client);
        room.cached.RemoveAll(c => c.Key == client.actor);
        foreach (Client other in room.clients)
            Send(other, Protocol.Frame(Protocol.PlayerLeft, w => w.Write(client.actor)));
        if (room.clients.Count == 0) rooms.Remove(room);
    }

    void SendOthers(Client client, byte[] frame)
    {
        foreach (Client other in client.room.clients)
            if (other != client) Send(other, frame);
    }

    static void Send(Client client, byte[] frame)
    {
        try
        {
            Protocol.Send(client.stream, frame);
        }
        catch (IOException)
        {
            // That client has gone; its own thread removes it.
        }
    }
}
