using System.Collections.Generic;

namespace Economy
{
    // The player's economy state as the server last sent it: currency balances, goods, and the server's signature.
    public class PlayerData
    {
        public Dictionary<string, long> Balances = new Dictionary<string, long>();
        public Dictionary<string, long> Goods = new Dictionary<string, long>();
        public string Signature;
    }
}
