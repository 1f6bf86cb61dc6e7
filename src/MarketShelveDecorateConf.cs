/*
 * Reads shelf decoration entries from XML, splitting the comma-separated attributes into arrays.
 * Each entry carries its type, unlock level, image, first cost item, component names and a
 * ShelveAddition of bonus types and values. The panel's shelf style list builds rows from these
 * entries.
 */
using UnityEngine;

/// <summary>
/// 货架装饰结构,附带属性
/// </summary>
public class ShelveAddition
{
    /// <summary>
    /// Paired by index with additionValue, so additionType[i] goes with additionValue[i].
    /// </summary>
    public ShelveAdditionType[] additionType;
    public int[] additionValue;
}
public sealed class MarketShelveDecorateConf
{
    public int id;
    /// <summary>
    /// Localized on each read from namekey, which Load fills.
    /// </summary>
    public string name { get { return LanguageConfManager.Instance.GetLanguageStrByKey(namekey); } }
    public int kind;
    public Currency.Item cost;
    public ShelveAddition shelveAddition;
    public string[] components;
    public string type;
    public string namekey;
    public string image;
    public int unlockLevel;

    public static MarketShelveDecorateConf Load(XMLNode node)
    {
        MarketShelveDecorateConf marketDecorateConf = new MarketShelveDecorateConf();

        marketDecorateConf.id = System.Convert.ToInt32(node.GetValue("@id"));
        marketDecorateConf.namekey = node.GetValue("@namekey");
        marketDecorateConf.unlockLevel = System.Convert.ToInt32(node.GetValue("@unlockLevel"));
        marketDecorateConf.image = node.GetValue("@image");
        marketDecorateConf.kind = System.Convert.ToInt32(node.GetValue("@kind"));
        // The icon attribute holds a comma list. For example, "a,b" gives two component names.
        marketDecorateConf.components = System.Convert.ToString(node.GetValue("@icon")).Split(',');
        marketDecorateConf.shelveAddition = new ShelveAddition();

        marketDecorateConf.shelveAddition.additionType = System.Array.ConvertAll(
            System.Convert.ToString(node.GetValue("@addition")).Split(','), input=> (ShelveAdditionType)System.Enum.Parse(typeof(ShelveAdditionType), input));
        marketDecorateConf.shelveAddition.additionValue = System.Array.ConvertAll(
            System.Convert.ToString(node.GetValue("@additionvalue")).Split(','), input => int.Parse(input));

        // Only the first parsed cost item is kept.
        marketDecorateConf.cost = Currency.Item.LoadList(node.GetValue("@cost"))[0];
        marketDecorateConf.type = System.Convert.ToString(node.GetValue("@type"));
        return marketDecorateConf;
    }

}
