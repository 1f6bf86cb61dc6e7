/*
 * Holds one VIP level's settings, read from the attributes of an XML node.
 */
using System;
using CYRINO.Dravalin.ZLocalization;

public class VipPrivilege
{
    public int level;
    public string vipname;
    public int recharge;
    public int deblocking;
    public string[] model;
    public int barn;
    public int friend;
    public int box;
    public string[] descList;
    public string label;

    public static VipPrivilege Load(XMLNode node)
    {
        // Convert.ToInt32 turns a null attribute into 0 and throws on non-numeric text. model is
        // split on commas, and descList, read from the write attribute, is split on semicolons.
        // Empty entries are kept, so a;;b gives three items.
        var vip = new VipPrivilege
        {
            level = Convert.ToInt32(node.GetValue("@level")),
            vipname = node.GetValue("@vipname"),
            recharge = Convert.ToInt32(node.GetValue("@recharge")),
            deblocking = Convert.ToInt32(node.GetValue("@deblocking")),
            model = node.GetValue("@model").Split(new char[] { ',' }),
            barn = Convert.ToInt32(node.GetValue("@barn")),
            friend = Convert.ToInt32(node.GetValue("@friend")),
            box = Convert.ToInt32(node.GetValue("@box")),
            descList = node.GetValue("@write").Split(new char[] { ';' }),
            label = node.GetValue("@label")
        };
   
        return vip;
    }
}
