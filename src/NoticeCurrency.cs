using System;

// One page half of the game notice: its picture and its button (type "JHM" code, "Dialog", or "Normal" none) with places.
public class NoticeCurrency
{
    public int id;
    public string picName = string.Empty;
    public string type = "Normal";
    public string desc = string.Empty;
    public float PosBtnX;
    public float PosBtnY;
    public float PosLabX;
    public float PosLabY;

    public static NoticeCurrency Load(XMLNode node)
    {
        NoticeCurrency n = new NoticeCurrency();
        n.id = Convert.ToInt32(node.GetValue("@id"));
        n.picName = node.GetValue("@picName") ?? string.Empty;
        n.type = node.GetValue("@type") ?? "Normal";
        n.desc = node.GetValue("@desc") ?? string.Empty;
        n.PosBtnX = Convert.ToSingle(node.GetValue("@PosBtnX") ?? "0", System.Globalization.CultureInfo.InvariantCulture);
        n.PosBtnY = Convert.ToSingle(node.GetValue("@PosBtnY") ?? "0", System.Globalization.CultureInfo.InvariantCulture);
        n.PosLabX = Convert.ToSingle(node.GetValue("@PosLabX") ?? "0", System.Globalization.CultureInfo.InvariantCulture);
        n.PosLabY = Convert.ToSingle(node.GetValue("@PosLabY") ?? "0", System.Globalization.CultureInfo.InvariantCulture);
        return n;
    }
}
