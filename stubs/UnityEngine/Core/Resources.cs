// Stand-in for UnityEngine's Resources and TextAsset (the engine can't be had here): the host's assets, blank placeholders for art.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public static class Resources
  {
    static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

    public static Object Load(string path) { return Load(path, typeof(Object)); }
    public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

    // The same asset for the same path: the host's, else a blank placeholder of the asked type.
    public static Object Load(string path, Type type)
    {
      if (s_Loaded.TryGetValue((path, type), out Object asset) && asset) return asset;
      // Unity's Load gives null when no asset exists at the path; this stub builds a placeholder
      // instead and caches it like a found asset.
      asset = EngineHost.ResourceLoader?.Invoke(path, type) ?? Placeholder(path, type);
      if (asset is GameObject go) go.m_IsAsset = true;
      s_Loaded[(path, type)] = asset;
      return asset;
    }

    public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
    public static ResourceRequest LoadAsync(string path, Type type)
    {
      return new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1f };
    }

    /// <summary>
    /// Both unload calls do nothing and report done at once, whereas Unity frees assets from
    /// memory.
    /// </summary>
    public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    public static void UnloadAsset(Object assetToUnload) { }

    static Object Placeholder(string path, Type type)
    {
      string name = path.Substring(path.LastIndexOf('/') + 1);
      if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name) { m_IsAsset = true };
      if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name) { m_IsAsset = true }.AddComponent(type);
      var asset = (Object)Activator.CreateInstance(type, true);
      asset.name = name;
      return asset;
    }

    internal static void Clear() { s_Loaded.Clear(); }
  }

  public sealed class ResourceRequest : AsyncOperation
  {
    public Object asset { get; internal set; }
  }

  public class TextAsset : Object
  {
    public TextAsset(string text) { this.text = text; }

    public string text { get; }
    public override string ToString() { return text; }
  }
}
