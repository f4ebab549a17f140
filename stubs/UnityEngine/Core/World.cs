// Stand-in for UnityEngine's scene (the engine can't be had here): every live object, end-of-frame destruction, level loads.
using System.Collections.Generic;

namespace UnityEngine
{
  internal static class World
  {
    internal static readonly List<GameObject> s_Objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
    static readonly List<(Object obj, float time)> s_Doomed = new List<(Object, float)>();
    internal static string s_PendingLevel;
    internal static AsyncOperation s_PendingOperation;
    internal static bool s_QuitPending;

    internal static void Register(GameObject go) { s_Objects.Add(go); }
    internal static List<GameObject> Objects() { return s_Objects; }

    internal static void DestroyLater(Object obj, float delay) { s_Doomed.Add((obj, Time.time + delay)); }

    // At the end of the frame: the objects whose time has come go.
    internal static void DestroyDue()
    {
      var due = s_Doomed.FindAll(d => d.time <= Time.time);
      s_Doomed.RemoveAll(d => d.time <= Time.time);
      foreach (var d in due) if (d.obj) DestroyNow(d.obj);
    }

    internal static void DestroyNow(Object obj)
    {
      if (obj is GameObject go) DestroyGameObject(go);
      else if (obj is Transform t) DestroyGameObject(t.m_GameObject);
      else if (obj is Component c) { DestroyComponent(c); c.m_GameObject.m_Components.Remove(c); }
      else obj.m_Destroyed = true;
    }

    static void DestroyGameObject(GameObject go)
    {
      if (go.m_Destroyed) return;
      bool active = go.activeInHierarchy;
      if (active) Lifecycle.ActivationChanged(go, false);
      DestroyTree(go);
      Transform t = go.m_Transform;
      if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
    }

    // OnDestroy for the woken scripts, children first; then everything is gone.
    static void DestroyTree(GameObject go)
    {
      go.m_Destroyed = true;
      foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
      foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
      s_Objects.Remove(go);
    }

    static void DestroyComponent(Component c)
    {
      if (c.m_Destroyed) return;
      if (c is MonoBehaviour mb)
      {
        Lifecycle.Disable(mb);
        Scheduler.Stop(mb, co => true);
        if (mb.m_Awoken) Lifecycle.Call(mb, "OnDestroy");
        s_Behaviours.Remove(mb);
      }
      c.m_Destroyed = true;
    }

    // A level load asked for this frame: the old scene goes (but what DontDestroyOnLoad keeps), the host builds the new one.
    internal static void LoadPending()
    {
      if (s_PendingLevel == null) return;
      if (s_PendingOperation != null && !s_PendingOperation.allowSceneActivation) { s_PendingOperation.progress = 0.9f; return; }
      string level = s_PendingLevel;
      AsyncOperation op = s_PendingOperation;
      s_PendingLevel = null;
      s_PendingOperation = null;
      foreach (GameObject go in s_Objects.ToArray())
        if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_KeepOnLoad && !go.m_IsAsset) DestroyGameObject(go);
      Application.s_LoadedLevelName = level;
      if (EngineHost.SceneBuilder != null) EngineHost.SceneBuilder(level);
      if (op != null) { op.progress = 1f; op.isDone = true; }
    }

    // Every object goes, the kept ones too.
    internal static void Clear()
    {
      for (int pass = 0; pass < 3 && s_Objects.Count > 0; pass++) // a script's OnDestroy may make new objects
        foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyGameObject(go);
      foreach (GameObject go in s_Objects) go.m_Destroyed = true;
      s_Objects.Clear();
      s_Behaviours.Clear();
      s_Doomed.Clear();
      s_PendingLevel = null;
      s_PendingOperation = null;
      s_QuitPending = false;
    }
  }
}
