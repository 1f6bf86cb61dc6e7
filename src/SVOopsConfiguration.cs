using System.Collections.Generic;

// An apology grant ("oops"): texts by locale, the currency and amount granted, and who gets it.
public class SVOopsConfiguration
{
    public string Id;
    public int Version;
    public string Currency;
    public int Amount;
    public int Scale = 100;
    public Dictionary<string, string> Title = new Dictionary<string, string>();
    public Dictionary<string, string> Body = new Dictionary<string, string>();
    public Dictionary<string, string> Button = new Dictionary<string, string>();
    public List<string> PlayerIds = new List<string>();
    public List<string> Countries = new List<string>();
}
