// Byte buffer of the game socket: big-endian numbers, zigzag-varint SInt32, strings with an 8- or 16-bit length.
using System;
using System.IO;
using System.Text;

namespace LTNet
{
    public class DataStream
    {
        private readonly MemoryStream stream;

        public DataStream()
        {
            stream = new MemoryStream();
        }

        public DataStream(byte[] data)
        {
            stream = new MemoryStream(data, false);
        }

        public byte[] ToArray()
        {
            return stream.ToArray();
        }

        public bool IsEnd
        {
            get { return stream.Position >= stream.Length; }
        }

        private byte[] ReadRaw(int count)
        {
            byte[] b = new byte[count];
            if (stream.Read(b, 0, count) != count)
            {
                throw new EndOfStreamException("DataStream: read past the end");
            }
            return b;
        }

        private ulong ReadBig(int count)
        {
            byte[] b = ReadRaw(count);
            ulong v = 0;
            for (int i = 0; i < count; i++)
            {
                v = (v << 8) | b[i];
            }
            return v;
        }

        private void WriteBig(ulong v, int count)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                stream.WriteByte((byte)(v >> (8 * i)));
            }
        }

        public byte ReadByte() { return ReadRaw(1)[0]; }
        public short ReadInt16() { return (short)ReadBig(2); }
        public ushort ReadUInt16() { return (ushort)ReadBig(2); }
        public int ReadInt32() { return (int)ReadBig(4); }
        public uint ReadUInt32() { return (uint)ReadBig(4); }
        public long ReadInt64() { return (long)ReadBig(8); }
        public ulong ReadUInt64() { return ReadBig(8); }
        public float ReadFloat() { return BitConverter.Int32BitsToSingle(ReadInt32()); }

        public int ReadSInt32()
        {
            uint v = 0;
            for (int shift = 0; shift < 35; shift += 7)
            {
                byte b = ReadByte();
                v |= (uint)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    break;
                }
            }
            return (int)(v >> 1) ^ -(int)(v & 1);
        }

        public string ReadString8() { return Encoding.UTF8.GetString(ReadRaw(ReadByte())); }
        public string ReadString16() { return Encoding.UTF8.GetString(ReadRaw(ReadUInt16())); }

        public byte[] ReadBytes()
        {
            int len = ReadInt32();
            return len < 0 ? null : ReadRaw(len);
        }

        public void WriteByte(byte v) { stream.WriteByte(v); }
        public void WriteInt16(short v) { WriteBig((ushort)v, 2); }
        public void WriteUInt16(ushort v) { WriteBig(v, 2); }
        public void WriteInt32(int v) { WriteBig((uint)v, 4); }
        public void WriteUInt32(uint v) { WriteBig(v, 4); }
        public void WriteInt64(long v) { WriteBig((ulong)v, 8); }
        public void WriteUInt64(ulong v) { WriteBig(v, 8); }
        public void WriteFloat(float v) { WriteInt32(BitConverter.SingleToInt32Bits(v)); }

        public void WriteSInt32(int v)
        {
            uint z = (uint)((v << 1) ^ (v >> 31));
            while (z >= 0x80)
            {
                stream.WriteByte((byte)(z | 0x80));
                z >>= 7;
            }
            stream.WriteByte((byte)z);
        }

        public void WriteString8(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? string.Empty);
            int n = Math.Min(b.Length, byte.MaxValue);
            stream.WriteByte((byte)n);
            stream.Write(b, 0, n);
        }

        public void WriteString16(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? string.Empty);
            int n = Math.Min(b.Length, ushort.MaxValue);
            WriteUInt16((ushort)n);
            stream.Write(b, 0, n);
        }

        public void WriteBytes(byte[] b)
        {
            if (b == null)
            {
                WriteInt32(-1);
                return;
            }
            WriteInt32(b.Length);
            stream.Write(b, 0, b.Length);
        }

        public void WriteRaw(byte[] b)
        {
            stream.Write(b, 0, b.Length);
        }
    }
}
