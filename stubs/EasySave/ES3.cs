// Stand-in for Easy Save's ES3: keys saved to and loaded from one JSON file in Application.persistentDataPath,
// the work done by Newtonsoft.Json. The game saves plain [Serializable] data (no Unity object references).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    private const string FileName = "SaveFile.es3";

    private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        DateParseHandling = DateParseHandling.None,
    };

    private static string _loadedPath;
    private static JObject _keys;

    public static bool KeyExists(string key)
    {
        return Keys().ContainsKey(key);
    }

    public static void Save<T>(string key, T value)
    {
        var keys = Keys();
        keys[key] = Parse(JsonConvert.SerializeObject(value, Settings));
        File.WriteAllText(_loadedPath, keys.ToString());
    }

    /// <summary>Throws KeyNotFoundException when the key was never saved.</summary>
    public static T Load<T>(string key)
    {
        if (!Keys().TryGetValue(key, out var token))
        {
            throw new KeyNotFoundException($"Key \"{key}\" was not found in the file \"{_loadedPath}\".");
        }
        return JsonConvert.DeserializeObject<T>(token.ToString(Formatting.None), Settings);
    }

    public static T Load<T>(string key, T defaultValue)
    {
        return KeyExists(key) ? Load<T>(key) : defaultValue;
    }

    /// <summary>The saved keys, read from the file when first needed or when the save folder changed.</summary>
    private static JObject Keys()
    {
        var path = Path.Combine(Application.persistentDataPath, FileName);
        if (path != _loadedPath)
        {
            _loadedPath = path;
            _keys = File.Exists(path) ? (JObject)Parse(File.ReadAllText(path)) : new JObject();
        }
        return _keys;
    }

    /// <summary>Parses JSON keeping dates as the text they were written as.</summary>
    private static JToken Parse(string json)
    {
        return JToken.Load(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });
    }
}
