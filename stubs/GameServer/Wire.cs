// Stand-in for the game server: byte reader and writer in the game socket's format (big-endian, zigzag SInt32, 8/16-bit strings).
using System;
using System.IO;
using System.Text;

namespace GameServer
{
    public class Wire
    {
        private readonly MemoryStream ms;

        public Wire() { ms = new MemoryStream(); }
        public Wire(byte[] data) { ms = new MemoryStream(data, false); }

        public byte[] ToArray() { return ms.ToArray(); }

        private ulong Get(int n)
        {
            ulong v = 0;
            for (int i = 0; i < n; i++)
            {
                int b = ms.ReadByte();
                if (b < 0) throw new EndOfStreamException("request too short");
                v = (v << 8) | (uint)b;
            }
            return v;
        }

        private Wire Put(ulong v, int n)
        {
            for (int i = n - 1; i >= 0; i--) ms.WriteByte((byte)(v >> (8 * i)));
            return this;
        }

        public byte Byte() { return (byte)Get(1); }
        public short Short() { return (short)Get(2); }
        public int Int() { return (int)Get(4); }
        public uint UInt() { return (uint)Get(4); }
        public long Long() { return (long)Get(8); }
        public float Float() { return BitConverter.Int32BitsToSingle(Int()); }
        public string Str8() { return Encoding.UTF8.GetString(Raw(Byte())); }
        public string Str16() { return Encoding.UTF8.GetString(Raw((int)Get(2))); }
        public byte[] Bytes() { int n = Int(); return n < 0 ? null : Raw(n); }

        public byte[] Raw(int n)
        {
            byte[] b = new byte[n];
            if (ms.Read(b, 0, n) != n) throw new EndOfStreamException("request too short");
            return b;
        }

        public byte[] Rest() { return Raw((int)(ms.Length - ms.Position)); }

        public Wire Byte(int v) { ms.WriteByte((byte)v); return this; }
        public Wire Short(int v) { return Put((ushort)(short)v, 2); }
        public Wire Int(int v) { return Put((uint)v, 4); }
        public Wire UInt(uint v) { return Put(v, 4); }
        public Wire Long(long v) { return Put((ulong)v, 8); }

        public Wire SInt(int v)
        {
            uint z = (uint)((v << 1) ^ (v >> 31));
            while (z >= 0x80) { ms.WriteByte((byte)(z | 0x80)); z >>= 7; }
            ms.WriteByte((byte)z);
            return this;
        }

        public Wire Str8(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? "");
            int n = Math.Min(b.Length, 255);
            ms.WriteByte((byte)n);
            ms.Write(b, 0, n);
            return this;
        }

        public Wire Str16(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? "");
            int n = Math.Min(b.Length, 65535);
            Put((ulong)n, 2);
            ms.Write(b, 0, n);
            return this;
        }

        public Wire Bytes(byte[] b)
        {
            if (b == null) return Int(-1);
            Int(b.Length);
            return Raw(b);
        }

        public Wire Raw(byte[] b) { ms.Write(b, 0, b.Length); return this; }
    }
}
