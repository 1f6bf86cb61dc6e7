// A named save blob (JSON text) kept gzip-compressed in a file under the app's persistent data folder.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

public class SVBlobIO : ISVLocalBlobStorageImmediate
{
    private readonly string _blobType;
    private readonly bool _keepBackup;
    private string _contents;
    private byte[] _compressed;

    public SVBlobIO(string blobType, bool keepBackup = true)
    {
        _blobType = blobType;
        _keepBackup = keepBackup;
    }

    public string Contents
    {
        get
        {
            if (_contents == null && _compressed != null)
            {
                _contents = Encoding.UTF8.GetString(Decompress(_compressed));
            }
            return _contents;
        }
        set
        {
            _contents = value;
            _compressed = null;
        }
    }

    public byte[] CompressedContents
    {
        get
        {
            if (_compressed == null && _contents != null)
            {
                _compressed = Compress(Encoding.UTF8.GetBytes(_contents));
            }
            return _compressed;
        }
        set
        {
            _compressed = value;
            _contents = null;
        }
    }

    public string FilePath
    {
        get { return Path.Combine(Path.Combine(Application.persistentDataPath, "blobs"), _blobType + ".blob"); }
    }

    public bool Exists
    {
        get { return File.Exists(FilePath) || (_keepBackup && File.Exists(FilePath + ".bak")); }
    }

    public bool IsValid()
    {
        return Exists;
    }

    // Reads the stored blob (or its backup when the file is missing or broken); false when neither is there.
    public bool ReadContentsFromLocalStorageImmediate(bool useBackup)
    {
        if (TryRead(FilePath))
        {
            return true;
        }
        return useBackup && TryRead(FilePath + ".bak");
    }

    // The backup of the save before, for a stored blob whose contents turned out broken.
    public bool ReadBackupImmediate()
    {
        return _keepBackup && TryRead(FilePath + ".bak");
    }

    public IEnumerable ReadContentsFromLocalStorageCoroutine(bool useBackup)
    {
        yield return ReadContentsFromLocalStorageImmediate(useBackup);
    }

    public void WriteContentsToLocalStorageImmediate()
    {
        byte[] data = CompressedContents ?? Compress(new byte[0]);
        string path = FilePath;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        if (_keepBackup && File.Exists(path))
        {
            File.Copy(path, path + ".bak", true);
        }
        File.WriteAllBytes(path + ".tmp", data);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        File.Move(path + ".tmp", path);
    }

    public void DeleteFromLocalStorage()
    {
        if (File.Exists(FilePath))
        {
            File.Delete(FilePath);
        }
        if (File.Exists(FilePath + ".bak"))
        {
            File.Delete(FilePath + ".bak");
        }
    }

    private bool TryRead(string path)
    {
        if (!File.Exists(path))
        {
            return false;
        }
        try
        {
            byte[] data = File.ReadAllBytes(path);
            _contents = Encoding.UTF8.GetString(Decompress(data));
            _compressed = data;
            return true;
        }
        catch (InvalidDataException)
        {
            return false;
        }
    }

    // Shipped blobs may be base64 text; anything else is already raw.
    public static byte[] doDecode(byte[] data)
    {
        if (data == null || data.Length == 0 || data.Length % 4 != 0)
        {
            return data;
        }
        foreach (byte b in data)
        {
            bool base64 = (b >= 'A' && b <= 'Z') || (b >= 'a' && b <= 'z') || (b >= '0' && b <= '9') || b == '+' || b == '/' || b == '=';
            if (!base64)
            {
                return data;
            }
        }
        try
        {
            return Convert.FromBase64String(Encoding.ASCII.GetString(data));
        }
        catch (FormatException)
        {
            return data;
        }
    }

    // Brings a blob into its stored (compressed) form: gzip data stays, plain JSON gets compressed.
    public static byte[] decodeCompressed(byte[] data)
    {
        if (IsGzip(data))
        {
            return data;
        }
        return Compress(data ?? new byte[0]);
    }

    private static bool IsGzip(byte[] data)
    {
        return data != null && data.Length > 2 && data[0] == 0x1f && data[1] == 0x8b;
    }

    private static byte[] Compress(byte[] data)
    {
        using (MemoryStream output = new MemoryStream())
        {
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
            {
                gzip.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }
    }

    private static byte[] Decompress(byte[] data)
    {
        if (!IsGzip(data))
        {
            return data;
        }
        using (MemoryStream input = new MemoryStream(data))
        using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
        using (MemoryStream output = new MemoryStream())
        {
            gzip.CopyTo(output);
            return output.ToArray();
        }
    }
}
