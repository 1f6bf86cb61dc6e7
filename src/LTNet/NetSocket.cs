// TCP connection of the game socket: length-prefixed frames, a reader thread handing each frame on.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace LTNet
{
    public class NetSocket
    {
        // Set when the application quits, so that the closing connection is not reported as an error.
        public static bool mApplicationQuit = false;

        public readonly string Host;
        public readonly int Port;
        private TcpClient client;
        private NetworkStream stream;
        private readonly object sendLock = new object();
        private volatile bool open;

        public NetSocket(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public bool Connected
        {
            get { return open; }
        }

        // Connects and starts reading; each whole frame goes to onFrame (on the reader thread), onClosed when it ends.
        public void Connect(Action<byte[]> onFrame, Action<string> onClosed)
        {
            client = new TcpClient();
            client.NoDelay = true;
            client.Connect(Host, Port);
            stream = client.GetStream();
            open = true;
            TcpClient own = client;
            Thread reader = new Thread(() => ReadLoop(own, onFrame, onClosed));
            reader.IsBackground = true;
            reader.Start();
        }

        private void ReadLoop(TcpClient own, Action<byte[]> onFrame, Action<string> onClosed)
        {
            string reason;
            try
            {
                NetworkStream s = own.GetStream();
                while (true)
                {
                    byte[] head = ReadExact(s, 4);
                    int len = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
                    onFrame(ReadExact(s, len));
                }
            }
            catch (Exception e)
            {
                reason = e.Message;
            }
            own.Close();
            if (own == client)
            {
                open = false;
            }
            if (!mApplicationQuit && onClosed != null)
            {
                onClosed(reason);
            }
        }

        private static byte[] ReadExact(Stream s, int count)
        {
            byte[] b = new byte[count];
            int got = 0;
            while (got < count)
            {
                int n = s.Read(b, got, count - got);
                if (n <= 0)
                {
                    throw new EndOfStreamException("connection closed");
                }
                got += n;
            }
            return b;
        }

        public void Send(byte[] body)
        {
            byte[] frame = new byte[body.Length + 4];
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            lock (sendLock)
            {
                stream.Write(frame, 0, frame.Length);
            }
        }

        public void Close()
        {
            open = false;
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }
    }
}
