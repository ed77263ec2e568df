// Stand-in for UnityEngine.Networking.NetworkWriter and NetworkReader (UNet HLAPI), written for this project: a
// byte buffer, little-endian numbers, packed (7 bits a byte) unsigned ints, strings as a packed length and UTF-8.
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// NetworkWriter appends each value to a MemoryStream, AsArray copies it out, and NetworkReader
    /// reads a buffer back from the start, so reads must follow the order and types of the writes.
    /// Packing sends the low 7 bits first: 300 becomes 0xAC, 0x02.
    /// </summary>
    public class NetworkWriter
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;

        public NetworkWriter() { writer = new BinaryWriter(stream); }

        public void Write(bool value) => writer.Write(value);
        public void Write(short value) => writer.Write(value);
        public void Write(int value) => writer.Write(value);
        public void Write(NetworkInstanceId value) => WritePackedUInt32(value.Value);

        /// <summary>A null string is told apart from an empty one: the length is written plus one, 0 for null.</summary>
        public void Write(string value)
        {
            if (value == null)
            {
                WritePackedUInt32(0);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            WritePackedUInt32((uint)bytes.Length + 1);
            writer.Write(bytes);
        }

        public void WritePackedUInt32(uint value)
        {
            while (value >= 0x80)
            {
                writer.Write((byte)(value | 0x80));
                value >>= 7;
            }
            writer.Write((byte)value);
        }

        /// <summary>What has been written so far.</summary>
        public byte[] AsArray() => stream.ToArray();
    }

    public class NetworkReader
    {
        private readonly MemoryStream stream;
        private readonly BinaryReader reader;


        public NetworkReader(byte[] buffer)
        {
            stream = new MemoryStream(buffer, false);
            reader = new BinaryReader(stream);
        }

        public void SeekZero() => stream.Position = 0;

        public bool ReadBoolean() => reader.ReadBoolean();
        public short ReadInt16() => reader.ReadInt16();
        public int ReadInt32() => reader.ReadInt32();
        public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(ReadPackedUInt32());

        public string ReadString()
        {
            uint length = ReadPackedUInt32();
            if (length == 0) return null;
            byte[] bytes = reader.ReadBytes((int)length - 1);
            if (bytes.Length != length - 1) throw new EndOfStreamException("ReadString out of range");
            return Encoding.UTF8.GetString(bytes);
        }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            int shift = 0;
            byte b;
            do
            {
                b = reader.ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            return value;
        }
    }
}
