/*
 * Holds one decoration entry read from an XML node by Load: its id, kind, icon, first cost item,
 * placement strings and scale. The localized name is built from the id on each read, and the owned
 * count is kept in an inventory flag keyed by that id rather than in this object.
 * MarketDecoratePanel.SetDefaultTab uses kind to pick a tab.
 */
using UnityEngine;
 


public sealed class MarketDecorateConf
{
	 
	public int id;
	/// <summary>
	/// Looks up a key made from the id on each read, so id 12 gives "ZDecorateName_12". nameCN
	/// keeps the raw XML name attribute.
	/// </summary>
	public string name { get { return LanguageConfManager.Instance.GetLanguageStrByKey(string.Format("ZDecorateName_{0}", id)); } }
	public string nameCN;
	public int kind;//这个0是地板 1是墙面 2是挂件
	public string icon;
	public Currency.Item cost; //购买消耗的默认按钥匙
	//localposition 和localscale默认这俩只用在对单体的设置，预设这俩值是0
	public string localPosition;
	public string localScale;
    public float scale;

    public static MarketDecorateConf Load(XMLNode node)
	{
		MarketDecorateConf marketDecorateConf = new MarketDecorateConf();


		marketDecorateConf.id = System.Convert.ToInt32(node.GetValue("@id"));
		marketDecorateConf.nameCN = node.GetValue("@name");
		marketDecorateConf.kind = System.Convert.ToInt32(node.GetValue("@kind"));
		marketDecorateConf.icon = node.GetValue("@icon");
		// Only the first item parsed from the cost list is kept.
		marketDecorateConf.cost = Currency.Item.LoadList(node.GetValue("@cost"))[0];
		marketDecorateConf.localPosition = node.GetValue("@localPosition");
		marketDecorateConf.localScale = node.GetValue("@localScale");
        // Invariant culture makes "1.5" parse the same whatever the device locale is.
        marketDecorateConf.scale = System.Convert.ToSingle(node.GetValue("@scale"), System.Globalization.CultureInfo.InvariantCulture);
        return marketDecorateConf;
	}
    public int DecorateAccount
    {
        get
        {
            // Read from and written to an inventory flag named after the id, for example
            // "DecorateAccount12".
            return InventoryHelper.GetFlag("DecorateAccount"+id);
        }
        set
        {
            InventoryHelper.SetFlag("DecorateAccount" + id, value);
        }
    }
}
