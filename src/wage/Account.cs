/*
 * Keeps string settings in a static dictionary mirrored to one JSON file. Init sets the path and
 * loads the file if it exists, and GetString returns an empty string for missing keys. Save
 * rewrites the whole file on every call.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// 本地账号储存：目录下的一个JSON键值文件
/// </summary>
public class Account
{
    private static string path;
    private static Dictionary<string, string> values = new Dictionary<string, string>();

    //读取本地储存
    public static void Init(string dir, string file)
    {
        path = Path.Combine(dir, file);
        values = new Dictionary<string, string>();
        if (File.Exists(path))
        {
            values = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? values;
        }
    }
    public static string GetString(string key)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : string.Empty;
    }
    //保存到本地
    public static void Save(string key, string value)
    {
        values[key] = value;
        // Before Init the path is null, so Save only updates memory.
        if (path != null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(values));
        }
    }
}
