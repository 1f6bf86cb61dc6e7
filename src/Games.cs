/*
 * Holds one game entry's settings and builds it from an XML node whose attributes map one to one
 * onto the fields. Load parses each numeric attribute with Convert, so a non-numeric value throws
 * a FormatException and no object is returned.
 */
using System;


public class Games {
    public int      id;
    public string   name;
    public int      type;            //游戏分类
    public string   atlas;
    public string   icon;       //游戏图片地址
    public int      curNum;     //当前人数
    public int      maxNum;     //人数上限
    public int      minNum;     //人数下限
    public int      refreshTime;    //刷新间隔(秒)
    public int      oddsUp;         //赔率提升
    public int      rang;           //厅室
    public float    scale;
    public static  Games Load(XMLNode node)
    {
        return new Games()
        {
            id           = (Convert.ToInt32(node.GetValue("@id"))),
            name         = (node.GetValue("@name")),
            type         = (Convert.ToInt32(node.GetValue("@type"))),
            atlas        = (node.GetValue("@atlas")),
            icon         = (node.GetValue("@icon")),
            curNum       = (Convert.ToInt32(node.GetValue("@curNum"))),
            maxNum       = (Convert.ToInt32(node.GetValue("@maxNum"))),
            minNum       = (Convert.ToInt32(node.GetValue("@minNum"))),
            refreshTime    = (Convert.ToInt32 (node.GetValue("@refreshTime"))),
            oddsUp         = (Convert.ToInt32(node.GetValue("@oddsUp"))),
            rang         = (Convert.ToInt32(node.GetValue("@rang"))),
            scale        = Convert.ToSingle(node.GetValue("@scale"), System.Globalization.CultureInfo.InvariantCulture),

        };

    }
	
}
