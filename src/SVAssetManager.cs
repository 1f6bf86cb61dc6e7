// Loads the game's assets by path from the shipped resources; knows the game-data files downloaded to the device.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SVAssetManager : MonoBehaviour
{
    public static T Load<T>(string path) where T : Object
    {
        return string.IsNullOrEmpty(path) ? null : Resources.Load<T>(path);
    }

    // Game-data files downloaded after install: "ProtoDB/*.bytes" in the persistent data folder.
    public static List<string> DownloadedProtoDBPaths
    {
        get
        {
            List<string> paths = new List<string>();
            string folder = Path.Combine(Application.persistentDataPath, "ProtoDB");
            if (Directory.Exists(folder))
            {
                paths.AddRange(Directory.GetFiles(folder, "*.bytes"));
                paths.Sort(System.StringComparer.Ordinal);
            }
            return paths;
        }
    }
}
