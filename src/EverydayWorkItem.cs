/// <summary>
/// Holds one daily task row: id, daily times cap, points, texts and icons.
/// </summary>
public class EverydayWorkItem
{
    public int id;
    public int times;
    public string icon;
    public string icon_En;
    public string description;
    public string descDetail;
    public int point;


}
