// Stand-in for UnityEngine's GameObject (the engine can't be had here): components, activation, tags, layers, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public sealed class GameObject : Object
  {
    internal List<Component> m_Components = new List<Component>();
    internal Transform m_Transform;
    internal bool m_ActiveSelf = true;
    internal bool m_KeepOnLoad;
    internal bool m_IsAsset; // a prefab or loaded asset: outside the scene, never active in it, kept across loads

    public GameObject() : this("New Game Object") { }
    public GameObject(string name)
    {
      this.name = name;
      m_Transform = new Transform();
      m_Transform.m_GameObject = this;
      m_Components.Add(m_Transform);
      World.Register(this);
    }

    public Transform transform { get { return m_Transform; } }
    public GameObject gameObject { get { return this; } }
    /// <summary>
    /// Any string is kept as a tag here; Unity throws when set to a tag not defined in the
    /// project's tag list.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }
    public bool activeSelf { get { return m_ActiveSelf; } }
    public bool activeInHierarchy
    {
      get { return m_ActiveSelf && (m_Transform.m_Parent == null ? !m_IsAsset : m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
    }

    public void SetActive(bool value)
    {
      if (m_ActiveSelf == value) return;
      bool before = activeInHierarchy;
      m_ActiveSelf = value;
      if (before != activeInHierarchy) Lifecycle.ActivationChanged(this, !before);
    }

    public Component AddComponent(Type type)
    {
      var c = (Component)Activator.CreateInstance(type, true);
      c.m_GameObject = this;
      m_Components.Add(c);
      Lifecycle.Added(c);
      return c;
    }
    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

    public Component GetComponent(Type type)
    {
      foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
      return null;
    }
    public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
    public Component GetComponentInChildren(Type type) { return Gather(type, true, false).Find(c => true); }
    public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
    public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return Gather(typeof(T), true, includeInactive).ConvertAll(c => (T)(object)c).ToArray(); }
    public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
    public Component GetComponentInParent(Type type)
    {
      for (Transform t = m_Transform; t != null; t = t.m_Parent)
        if (t.m_GameObject.activeInHierarchy)
        {
          Component c = t.m_GameObject.GetComponent(type);
          if (c != null) return c;
        }
      return null;
    }

    // Components of this object (and, with children, of its descendants, the inactive ones only when asked).
    List<Component> Gather(Type type, bool children, bool includeInactive)
    {
      var found = new List<Component>();
      GatherInto(found, type, children, includeInactive, true);
      return found;
    }
    void GatherInto(List<Component> found, Type type, bool children, bool includeInactive, bool top)
    {
      if (children && !includeInactive && !activeInHierarchy) return;
      foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) found.Add(c);
      if (children) foreach (Transform child in m_Transform.m_Children) child.m_GameObject.GatherInto(found, type, true, includeInactive, false);
    }

    public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }

    // The first active object named so, or found by a "a/b/c" path from a root.
    public static GameObject Find(string name)
    {
      if (name.Contains("/"))
      {
        string path = name.TrimStart('/');
        int slash = path.IndexOf('/');
        string rootName = path.Substring(0, slash);
        foreach (GameObject go in World.Objects())
          if (go.m_Transform.m_Parent == null && go.name == rootName && go.activeInHierarchy)
          {
            Transform t = go.m_Transform.Find(path.Substring(slash + 1));
            if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
          }
        return null;
      }
      foreach (GameObject go in World.Objects()) if (go.name == name && go.activeInHierarchy) return go;
      return null;
    }
    /// <summary>
    /// A tag that is not defined just gives an empty array here, unlike Unity, which throws.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
      var found = new List<GameObject>();
      foreach (GameObject go in World.Objects()) if (go.tag == tag && go.activeInHierarchy) found.Add(go);
      return found.ToArray();
    }
  }
}
