// Downloads extra resources (asset bundles) by URL; tells which are being downloaded.
using System.Collections.Generic;

public class ResourceUpdater
{
    private static ResourceUpdater _instance;

    private readonly HashSet<string> _downloading = new HashSet<string>();

    public static ResourceUpdater Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResourceUpdater();
            }
            return _instance;
        }
    }

    public bool InDownLoading(string url)
    {
        return url != null && _downloading.Contains(url);
    }

    public void BeginDownload(string url)
    {
        _downloading.Add(url);
    }

    public void EndDownload(string url)
    {
        _downloading.Remove(url);
    }
}
