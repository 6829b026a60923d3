/*
 * Keeps string settings as one JSON object in Settings.json under the persistent data path. Every
 * Save reads the whole file, sets one key and rewrites it, and a missing file reads as empty.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class DataSerializer
{
    private static string FilePath => Path.Combine(Application.persistentDataPath, "Settings.json");

    public static void Save(string key, string value)
    {
        var data = Read();
        data[key] = value;
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(data));
    }

    public static bool TryLoadValue(string key, out string value) => Read().TryGetValue(key, out value);

    private static Dictionary<string, string> Read() => File.Exists(FilePath)
        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
        : new Dictionary<string, string>();
}
