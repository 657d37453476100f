// Stand-in for Photon's wire protocol, shared by the client and server stand-ins: frames of a
// 4-byte length and a payload whose first byte is the operation.
using System;
using System.IO;

static class Protocol
{
    public const byte JoinRandom = 1, Create = 2, Relay = 3, Leave = 4, Nick = 5;
    public const byte Joined = 6, JoinFailed = 7, PlayerJoined = 8, PlayerLeft = 9;

    public static byte[] Frame(byte operation, Action<BinaryWriter> body)
    {
        MemoryStream buffer = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(buffer);
        writer.Write(operation);
        if (body != null) body(writer);
        return buffer.ToArray();
    }

    public static void Send(Stream stream, byte[] frame)
    {
        lock (stream)
        {
            stream.Write(BitConverter.GetBytes(frame.Length), 0, 4);
            stream.Write(frame, 0, frame.Length);
        }
    }

    /// <summary>The next frame, or null when the other side has closed.</summary>
    public static byte[] Read(Stream stream)
    {
        byte[] length = ReadExactly(stream, 4);
        return length == null ? null : ReadExactly(stream, BitConverter.ToInt32(length, 0));
    }

    static byte[] ReadExactly(Stream stream, int count)
    {
        byte[] data = new byte[count];
        try
        {
            stream.ReadExactly(data, 0, count);
        }
        catch (Exception)
        {
            return null;
        }
        return data;
    }
}
