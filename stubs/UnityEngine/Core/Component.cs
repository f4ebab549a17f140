// Stand-in for UnityEngine's Component and Behaviour (the engine can't be had here): the parts of a GameObject, enabled state.
using System;

namespace UnityEngine
{
  public class Component : Object
  {
    internal GameObject m_GameObject;

    public GameObject gameObject { get { return m_GameObject; } }
    public Transform transform { get { return m_GameObject.m_Transform; } }
    public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
    public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
    public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

    public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
    public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
    public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
    public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
    public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
    public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
    public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
    public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    public Component[] GetComponentsInChildren(Type type) { return m_GameObject.GetComponentsInChildren(type); }
    public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
    public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

    public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
    public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
    public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
    public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
    public void BroadcastMessage(string methodName, object value) { m_GameObject.BroadcastMessage(methodName, value); }
    public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, value, options); }
    public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, value, options); }
  }

  public class Behaviour : Component
  {
    internal bool m_Enabled = true;

    public bool enabled
    {
      get { return m_Enabled; }
      set
      {
        if (m_Enabled == value) return;
        m_Enabled = value;
        if (this is MonoBehaviour mb && m_GameObject != null && m_GameObject.activeInHierarchy) Lifecycle.EnabledChanged(mb);
      }
    }
    public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
  }

  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
