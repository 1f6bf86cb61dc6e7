/*
 * Holds a process-wide log file at Log/log.txt under Application.dataPath, recreated whenever the
 * shared instance is constructed. When cacheWrite is set, FlushAll decodes the first writeIndex
 * bytes of the static buffer with the default encoding and writes them to the file.
 */
using System;
using System.Text;
using UnityEngine;
using System.IO;

public class LogUtil : IDisposable
{
    public static LogUtil instance = new LogUtil();
    public LogUtil()
    {
        string path = Path.Combine(Application.dataPath, "Log/log.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        fs = new FileStream( path,FileMode.Create);
        sw = new StreamWriter(fs);
    }

    StreamWriter sw;
    FileStream fs;

    public static byte[] buffer = new byte[8192];
    public static int writeIndex = 0;
    public static bool cacheWrite = false;

    public void Dispose()
    {
        this.FlushAll();
        sw.Close();
        fs.Close();
    }
    public void log(string fomat, params object[] values)
    {
    }
    public void FlushAll()
    {
        if (cacheWrite && writeIndex >= 0)
        {
            string writeData = Encoding.Default.GetString(buffer, 0, writeIndex);
            sw.Write(writeData);
            sw.Flush();
            fs.Flush();
        }
    }
}
