// Where a downloadable asset lives: the asset's name and the Android bundle file that holds it.
public class Bundle
{
    public string id;
    public string assetname;
    public string androidbundle;
}
