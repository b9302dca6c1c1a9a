/*
 * Checks Packet's framing and how it reads back. ToBytes writes a two-byte length and then the
 * body, and Packet's byte-array constructor rebuilds every field from that body. A BinaryFormatter
 * stream holding any other type is refused with a SerializationException.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using MyServerData;
using Xunit;

public class PacketTests
{
    [Fact]
    public void ToBytesHeadsTheBodyWithItsLengthAndPacketReadsEveryFieldBack()
    {
        byte[] bytes = new Packet(PacketType.Progress, "u3d", "me", "server", "42").ToBytes();
        // The length is read as a signed Int16 in machine byte order, so this round trip only
        // works for bodies under 32768 bytes.
        int len = BitConverter.ToInt16(bytes, 0);
        Assert.Equal(bytes.Length - 2, len);
        byte[] body = new byte[len];
        Array.Copy(bytes, 2, body, 0, len);
        Packet p = new Packet(body);
        Assert.Equal(PacketType.Progress, p.packetType);
        Assert.Equal("u3d", p.clientType);
        Assert.Equal("me", p.senderID);
        Assert.Equal("server", p.toID);
        Assert.Equal("42", p.info);
    }

    [Serializable]
    public class Other { public string info = "x"; }

    [Fact]
    public void AStreamOfAnotherTypeIsRefusedByTheBinder()
    {
        MemoryStream stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, new Other());
        // Other is Serializable, so the exception comes from the binder refusing the type, not
        // from the payload being unreadable.
        Assert.Throws<SerializationException>(() => new Packet(stream.ToArray()));
    }
}
