// Stand-in for UnityEngine's script lifecycle (the engine can't be had here): Awake, OnEnable, Start, the updates, OnDisable, OnDestroy, found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
  internal static class Lifecycle
  {
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

    // The instance method of that name taking that many arguments, private ones too, walking base classes; cached per type.
    internal static MethodInfo FindMethod(Type type, string name, int argCount)
    {
      var key = (type, name, argCount);
      if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
      for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        foreach (MethodInfo m in t.GetMethods(Flags))
          if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
      s_Methods[key] = found;
      return found;
    }

    // Calls a method by name if the script has it; an exception is logged as Unity does, and the frame goes on.
    internal static object Call(MonoBehaviour mb, string name, object[] args = null)
    {
      MethodInfo m = FindMethod(mb.GetType(), name, args == null ? 0 : args.Length);
      if (m == null) return null;
      try { return m.Invoke(mb, args); }
      catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
      catch (ArgumentException e) { Debug.LogException(e); return null; }
    }

    internal static void Added(Component c)
    {
      if (!(c is MonoBehaviour mb)) return;
      World.s_Behaviours.Add(mb);
      if (!mb.m_GameObject.activeInHierarchy) return;
      Awake(mb);
      if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Enable(mb);
    }

    static void Awake(MonoBehaviour mb) { mb.m_Awoken = true; Call(mb, "Awake"); }
    static void Enable(MonoBehaviour mb) { mb.m_EnableCalled = true; Call(mb, "OnEnable"); }
    internal static void Disable(MonoBehaviour mb)
    {
      if (!mb.m_EnableCalled) return;
      mb.m_EnableCalled = false;
      Call(mb, "OnDisable");
    }

    internal static void EnabledChanged(MonoBehaviour mb)
    {
      if (mb.m_Enabled && !mb.m_EnableCalled) Enable(mb);
      else if (!mb.m_Enabled) Disable(mb);
    }

    // The object's activeInHierarchy changed: its subtree (the objects active by themselves) wakes or sleeps.
    internal static void ActivationChanged(GameObject go, bool nowActive)
    {
      foreach (Component c in go.m_Components.ToArray())
      {
        if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
        if (nowActive)
        {
          if (!go.activeInHierarchy) return;
          if (!mb.m_Awoken) Awake(mb);
          if (mb.m_Enabled && !mb.m_EnableCalled && go.activeInHierarchy) Enable(mb);
        }
        else
        {
          Disable(mb);
          Scheduler.Stop(mb, co => true);
        }
      }
      foreach (Transform child in go.m_Transform.m_Children.ToArray())
        if (child.m_GameObject.m_ActiveSelf) ActivationChanged(child.m_GameObject, nowActive);
    }

    // Start for every enabled script on an active object that hasn't had it.
    internal static void RunStarts()
    {
      foreach (MonoBehaviour mb in World.s_Behaviours.ToArray())
        if (!mb.m_Started && !mb.m_Destroyed && mb.m_Awoken && mb.isActiveAndEnabled)
        {
          mb.m_Started = true;
          if (Call(mb, "Start") is IEnumerator routine) Scheduler.Start(mb, routine, "Start");
        }
    }

    // Update, LateUpdate or FixedUpdate on every started, enabled script of an active object.
    internal static void RunUpdate(string name)
    {
      foreach (MonoBehaviour mb in World.s_Behaviours.ToArray())
      {
        MethodInfo m = UpdateMethod(mb.GetType(), name);
        if (m != null && mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled)
        {
          try { m.Invoke(mb, null); }
          catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
      }
    }

    static readonly Dictionary<Type, MethodInfo[]> s_UpdateMethods = new Dictionary<Type, MethodInfo[]>();
    static readonly string[] s_UpdateNames = { "Update", "FixedUpdate", "LateUpdate" };

    static MethodInfo UpdateMethod(Type type, string name)
    {
      if (!s_UpdateMethods.TryGetValue(type, out MethodInfo[] methods))
        s_UpdateMethods[type] = methods = Array.ConvertAll(s_UpdateNames, n => FindMethod(type, n, 0));
      return methods[name == "Update" ? 0 : name == "FixedUpdate" ? 1 : 2];
    }
  }
}
