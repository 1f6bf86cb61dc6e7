// Stand-in for the game server: one loopback server, web (HttpListener) and socket (TcpListener), over one in-memory state.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public class LocalServer
    {
        public readonly ServerState State = new ServerState();
        // The publisher's API at BaseUrl + "/dapi" (LTConstants.DapiUrl): the guilds of the alliances.
        public readonly DapiApi Dapi = new DapiApi();
        // Served for logic=LoadHotsellsFile when set.
        public string HotsellsXml;
        public int Port { get; private set; }
        public int SocketPort { get; private set; }
        private HttpListener http;
        private HttpApi web;
        private SocketApi socket;

        // Web root of the server, for GAME_SERVER / GameServerAddress.Web.
        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        // "host:port" of the socket, for GAME_SOCKET / GameServerAddress.Socket.
        public string SocketAddress
        {
            get { return "127.0.0.1:" + SocketPort; }
        }

        // Starts both listeners on loopback; port 0 picks a free port. Returns the web port.
        public int Start(int port = 0, int socketPort = 0)
        {
            Port = port != 0 ? port : FreePort();
            web = new HttpApi(State, this);
            http = new HttpListener();
            http.Prefixes.Add(BaseUrl + "/");
            http.Start();
            Thread t = new Thread(WebLoop) { IsBackground = true, Name = "GameServer web" };
            t.Start();
            socket = new SocketApi(State);
            SocketPort = socket.Start(socketPort);
            Console.WriteLine("GameServer: web " + BaseUrl + ", socket " + SocketAddress);
            return Port;
        }

        public void Stop()
        {
            if (http != null)
            {
                http.Close();
                http = null;
            }
            if (socket != null)
            {
                socket.Stop();
                socket = null;
            }
        }

        // The operator's notice to the players (the banner of module 755).
        public void PostNotice(string text)
        {
            socket.PostNotice(text);
        }

        // The operator's awards of the rank boards' places (the rank messages that the award dialog pays).
        public void AwardRanks()
        {
            socket.AwardRanks();
        }

        public bool IsOnline(long playerId)
        {
            return socket != null && socket.IsOnline(playerId);
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void WebLoop()
        {
            HttpListener listener = http;
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                if (ctx.Request.Url.AbsolutePath == "/dapi") ThreadPool.QueueUserWorkItem(_ => Dapi.Serve(ctx));
                else ThreadPool.QueueUserWorkItem(_ => web.Serve(ctx));
            }
        }
    }
}
