// Gives the address and family (IPv4 or IPv6) of the game server's host; only addresses and localhost are resolved, nothing is looked up over the network.
using System.Net;
using System.Net.Sockets;

public static class Ipv6Util
{
    // Sets ip and family from the host; a name it cannot resolve locally leaves them unchanged.
    public static void GetIPAddress(string host, ref string ip, ref AddressFamily family)
    {
        if (string.IsNullOrEmpty(host))
        {
            return;
        }
        IPAddress address;
        if (host == "localhost")
        {
            address = IPAddress.Loopback;
        }
        else if (!IPAddress.TryParse(host, out address))
        {
            return;
        }
        ip = address.ToString();
        family = address.AddressFamily;
    }
}
