// Stand-in for UnityEngine's PlayerPrefs (the engine can't be had here): kept in memory, written to a file in persistentDataPath by Save(), read back at start.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
  public static class PlayerPrefs
  {
    /// <summary>
    /// Save writes every key as indented JSON to this file under persistentDataPath, while Unity
    /// keeps PlayerPrefs in a store of each platform, such as the registry on Windows.
    /// </summary>
    internal const string FileName = "PlayerPrefs.json";
    static Dictionary<string, int> s_Ints;
    static Dictionary<string, float> s_Floats;
    static Dictionary<string, string> s_Strings;

    sealed class Saved
    {
      public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
      public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
      public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
    }

    static string SavePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

    // Reads the save file (or starts empty); done on first use and by EngineHost.Reset().
    internal static void Load()
    {
      Saved saved = File.Exists(SavePath) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(SavePath)) : new Saved();
      s_Ints = saved.Ints;
      s_Floats = saved.Floats;
      s_Strings = saved.Strings;
    }

    static void EnsureLoaded() { if (s_Ints == null) Load(); }

    public static int GetInt(string key) { return GetInt(key, 0); }
    public static int GetInt(string key, int defaultValue) { EnsureLoaded(); return s_Ints.TryGetValue(key, out int v) ? v : defaultValue; }
    public static void SetInt(string key, int value) { DeleteKey(key); s_Ints[key] = value; }
    public static float GetFloat(string key) { return GetFloat(key, 0f); }
    public static float GetFloat(string key, float defaultValue) { EnsureLoaded(); return s_Floats.TryGetValue(key, out float v) ? v : defaultValue; }
    public static string GetString(string key) { return GetString(key, ""); }
    public static string GetString(string key, string defaultValue) { EnsureLoaded(); return s_Strings.TryGetValue(key, out string v) ? v : defaultValue; }
    public static void SetString(string key, string value) { DeleteKey(key); s_Strings[key] = value; }
    public static void DeleteKey(string key) { EnsureLoaded(); s_Ints.Remove(key); s_Floats.Remove(key); s_Strings.Remove(key); }

    public static void Save()
    {
      EnsureLoaded();
      Directory.CreateDirectory(Application.persistentDataPath);
      var saved = new Saved { Ints = s_Ints, Floats = s_Floats, Strings = s_Strings };
      File.WriteAllText(SavePath, JsonSerializer.Serialize(saved, new JsonSerializerOptions { WriteIndented = true }));
    }
  }
}
