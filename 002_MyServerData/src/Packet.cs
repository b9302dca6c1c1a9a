/*
 * Packs a message (sender ID, target ID, client type, info text and a PacketType) into bytes with
 * BinaryFormatter and rebuilds it from them. ToBytes serializes the whole object and puts its
 * length in front as a two-byte Int16. The byte-array constructor deserializes through
 * PacketBinder, which admits only Packet and PacketType, then copies the fields onto the new
 * instance.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace MyServerData
{
    /// <summary>
    /// BinaryFormatter needs this attribute to serialize the instance in ToBytes.
    /// </summary>
    [Serializable]
    public class Packet
    {
        //info path, progress, sender ID, clientType, abort
        public string info;
        public string senderID;          //나를 특정하기 위한 ID*
        public string toID;             //전송 희망하는 백업 id
        public string clientType;
        //전송되는 패킷의 종류
        public PacketType packetType;

        #region constructor
        //패킷 전송에 사용
        public Packet(PacketType type,
                      string clientType,
                      string myID,
                      string toID = "",
                      string info = "")
        {
            packetType = type;
            this.clientType = clientType;
            senderID = myID;
            this.toID = toID;
            this.info = info;
        }

        //패킷을 받을때 사용 (순서 중요)
        public Packet(byte[] packetBytes)
        {
            //바이트를 Packet으로 변환
            BinaryFormatter formatter = new BinaryFormatter();
            // Any other type named in the stream makes Deserialize throw SerializationException.
            formatter.Binder = new PacketBinder();
            MemoryStream stream = new MemoryStream(packetBytes);
            // Reads from offset 0, so the array must hold the serialized body alone, without the
            // two-byte length header that ToBytes adds.
            Packet packet = (Packet)formatter.Deserialize(stream);
            stream.Close();
            info = packet.info;
            packetType = packet.packetType;
            clientType = packet.clientType;
            senderID = packet.senderID;
            toID = packet.toID;
        }
        #endregion

        //데이터를 보낼때 패킷을 바이트로 변환
        public Byte[] ToBytes()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();

            formatter.Serialize(stream, this); //형식을 바이트로 직렬화
            byte[] packetBytes = stream.ToArray();

            //길이 재서
            Int16 len = (Int16)packetBytes.Length;
            // The header uses BitConverter's host byte order; a body of 32768 bytes or more wraps
            // to a negative len, and the copy below then throws.
            byte[] datalength = BitConverter.GetBytes(len);
            //패킷에 헤더를 달고
            byte[] packet = new byte[packetBytes.Length + 2];
            Array.Copy(datalength, 0, packet, 0, 2);

            // A 300-byte body gives a 302-byte result: the header at bytes 0–1 and the body from
            // byte 2.
            Array.Copy(packetBytes, 0, packet, 2, len);
            stream.Close();
            return packet;
        }

        //역직렬화 시 Packet 관련 형식만 허용
        private sealed class PacketBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the full type name is checked; the assembly name is ignored.
                if (typeName == typeof(Packet).FullName)
                    return typeof(Packet);
                if (typeName == typeof(PacketType).FullName)
                    return typeof(PacketType);
                throw new SerializationException("Unexpected type in packet: " + typeName);
            }
        }
    }
    //패킷종류
    public enum PacketType { Register, Full, Rendering, Progress, Done, Abort };
}
