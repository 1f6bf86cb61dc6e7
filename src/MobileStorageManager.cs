using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

// Append blobs: per blob name and player, text that others append to and the owner reads (and consumes).
// Kept in PlayerPrefs on this device.
public class MobileStorageManager
{
    public static readonly MobileStorageManager Instance = new MobileStorageManager();

    public bool IsInitialized
    {
        get { return true; }
    }

    private static string Key(string blobName, string playerId)
    {
        return "AppendBlob_" + blobName + "_" + playerId;
    }

    public void SaveAppendBlob(string blobName, string text, string playerId, MobileStorageOpSuccessHandler onSuccess, MobileStorageOpErrorHandler onError)
    {
        if (string.IsNullOrEmpty(blobName) || string.IsNullOrEmpty(playerId))
        {
            if (onError != null)
            {
                onError("400", "blob name and player id are needed");
            }
            return;
        }
        string key = Key(blobName, playerId);
        PlayerPrefs.SetString(key, PlayerPrefs.GetString(key, string.Empty) + text);
        PlayerPrefs.Save();
        if (onSuccess != null)
        {
            onSuccess(new List<string> { playerId }, Response(blobName, playerId, text));
        }
    }

    // Answers {blobName: {playerId: {"status_code": 200, "data": {"blob": text}}}}; consume empties the blob.
    public void GetAppendBlob(string blobName, string playerId, bool consume, MobileStorageOpSuccessHandler onSuccess, MobileStorageOpErrorHandler onError)
    {
        if (string.IsNullOrEmpty(blobName) || string.IsNullOrEmpty(playerId))
        {
            if (onError != null)
            {
                onError("400", "blob name and player id are needed");
            }
            return;
        }
        string key = Key(blobName, playerId);
        string text = PlayerPrefs.GetString(key, string.Empty);
        if (consume)
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.Save();
        }
        if (onSuccess != null)
        {
            onSuccess(new List<string> { playerId }, Response(blobName, playerId, text));
        }
    }

    private static Dictionary<string, object> Response(string blobName, string playerId, string text)
    {
        Dictionary<string, object> entry = new Dictionary<string, object>
        {
            { "status_code", 200L },
            { "data", new Dictionary<string, object> { { "blob", text } } },
        };
        return new Dictionary<string, object> { { blobName, new Dictionary<string, object> { { playerId, entry } } } };
    }

    public static string Md5Sum(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
