/*
 * Config record built from an XML node: Load copies the id attribute and casts the numeric
 * category attribute to YanJiuDianCategory; a non-numeric category throws.
 */
using System;
using UnityEngine;
using LTComm;

public sealed class MarketYanJiuDianConf
{
    public string id;                               

    public YanJiuDianCategory category;             // 研究点类型

    public static MarketYanJiuDianConf Load(XMLNode node)
    {
        var yanjiudianInfo = new MarketYanJiuDianConf();

        yanjiudianInfo.id = node.GetValue("@id");
        yanjiudianInfo.category = (YanJiuDianCategory)Convert.ToInt32(node.GetValue("@category"));

        return yanjiudianInfo;
    }
}
