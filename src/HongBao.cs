using System.Collections.Generic;

// A red packet pack for sale (from the HongBao XML): what it gives and what it costs.
public class HongBao
{
    public int id;
    public string name = string.Empty;
    public List<Currency.Item> items = new List<Currency.Item>();
    public int cost;
}
