// Stand-in for UnityEngine's Object (the engine can't be had here): names, ids, null-equality after Destroy, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Object
  {
    static int s_NextId;
    int m_InstanceId = ++s_NextId;
    string m_Name = "";
    internal bool m_Destroyed;

    public virtual string name { get { return m_Name; } set { m_Name = value; } }
    public HideFlags hideFlags { get; set; }

    public int GetInstanceID() { return m_InstanceId; }
    public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
    public override int GetHashCode() { return m_InstanceId; }

    static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
    public static implicit operator bool(Object o) { return Alive(o); }
    public static bool operator ==(Object a, Object b)
    {
      if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
      return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }

    // A shallow copy with a fresh id, for Instantiate.
    internal Object CloneRaw()
    {
      Object copy = (Object)MemberwiseClone();
      copy.m_InstanceId = ++s_NextId;
      return copy;
    }

    public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, position, rotation); }

    public static void Destroy(Object obj) { if (obj) World.DestroyLater(obj, 0f); }
    public static void DestroyImmediate(Object obj) { if (obj) World.DestroyNow(obj); }
    /// <summary>
    /// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is true.
    /// </summary>
    public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

    public static void DontDestroyOnLoad(Object target)
    {
      GameObject go = target as GameObject ?? (target as Component)?.gameObject;
      if (go) go.transform.root.gameObject.m_KeepOnLoad = true;
    }

    public static Object FindObjectOfType(Type type)
    {
      Object[] all = FindObjectsOfType(type);
      return all.Length > 0 ? all[0] : null;
    }
    public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

    // Active objects and the enabled components of active objects.
    public static Object[] FindObjectsOfType(Type type)
    {
      var found = new List<Object>();
      foreach (GameObject go in World.Objects())
      {
        if (!go.activeInHierarchy) continue;
        if (type.IsInstanceOfType(go)) found.Add(go);
        foreach (Component c in go.m_Components)
          if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
      }
      // An array of the asked type, as Unity gives, so that `as T[]` works.
      var result = (Object[])Array.CreateInstance(type, found.Count);
      found.CopyTo(result);
      return result;
    }
    public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
  }

  [Flags]
  public enum HideFlags { HideInHierarchy = 1, HideAndDontSave = 61 }
}
