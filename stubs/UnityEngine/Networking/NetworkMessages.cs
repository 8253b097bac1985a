// Stand-in for UNet's message encoding: NetworkWriter, NetworkReader, MessageBase and NetworkMessage.
// Values are written as bytes: shorts little-endian, unsigned ints packed 7 bits a byte, strings as
// their UTF-8 length then bytes, objects as their net id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        readonly List<byte> m_tBytes = new List<byte>();

        public void Write(short value)
        {
            m_tBytes.Add((byte)value);
            m_tBytes.Add((byte)(value >> 8));
        }

        public void Write(bool value) { m_tBytes.Add(value ? (byte)1 : (byte)0); }

        public void WritePackedUInt32(uint value)
        {
            while (value >= 0x80)
            {
                m_tBytes.Add((byte)(value | 0x80));
                value >>= 7;
            }
            m_tBytes.Add((byte)value);
        }

        public void Write(string value)
        {
            byte[] tBytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            WritePackedUInt32((uint)tBytes.Length);
            m_tBytes.AddRange(tBytes);
        }

        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

        /// <summary>An object travels as the net id of its NetworkIdentity; null as 0.</summary>
        public void Write(GameObject value)
        {
            if (value == null)
            {
                WritePackedUInt32(0);
                return;
            }
            NetworkIdentity tIdentity = value.GetComponent<NetworkIdentity>();
            if (tIdentity == null)
            {
                Debug.LogError("NetworkWriter " + value.name + " has no NetworkIdentity");
                WritePackedUInt32(0);
                return;
            }
            Write(tIdentity.netId);
        }

        public byte[] ToArray() { return m_tBytes.ToArray(); }
    }

    public class NetworkReader
    {
        readonly byte[] m_tBytes;
        int m_iPosition;

        public NetworkReader(byte[] buffer) { m_tBytes = buffer; }

        byte ReadByte()
        {
            if (m_iPosition >= m_tBytes.Length) throw new EndOfStreamException("NetworkReader read past the end of the message");
            return m_tBytes[m_iPosition++];
        }

        public short ReadInt16()
        {
            int iLow = ReadByte();
            return (short)(iLow | (ReadByte() << 8));
        }

        public bool ReadBoolean() { return ReadByte() != 0; }

        public uint ReadPackedUInt32()
        {
            uint iValue = 0;
            for (int iShift = 0; iShift < 35; iShift += 7)
            {
                byte b = ReadByte();
                iValue |= (uint)(b & 0x7f) << iShift;
                if ((b & 0x80) == 0) return iValue;
            }
            throw new InvalidDataException("NetworkReader bad packed uint");
        }

        public string ReadString()
        {
            int iLength = (int)ReadPackedUInt32();
            if (m_iPosition + iLength > m_tBytes.Length) throw new EndOfStreamException("NetworkReader read past the end of the message");
            string s = Encoding.UTF8.GetString(m_tBytes, m_iPosition, iLength);
            m_iPosition += iLength;
            return s;
        }

        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

        /// <summary>The spawned object with the net id read; null for 0 or an id nothing has.</summary>
        public GameObject ReadGameObject()
        {
            NetworkIdentity tIdentity = NetworkServer.Find(ReadPackedUInt32());
            return tIdentity != null ? tIdentity.gameObject : null;
        }
    }

    /// <summary>A message a game defines; it writes and reads its own fields.</summary>
    public abstract class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) { }

        public virtual void Deserialize(NetworkReader reader) { }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    /// <summary>A received message: its type, the connection it came from, and its bytes.</summary>
    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg tMessage = new TMsg();
            tMessage.Deserialize(reader);
            return tMessage;
        }
    }
}
