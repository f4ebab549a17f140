// Stand-in for UnityEngine's Component and Behaviour (the engine can't be had here): the parts of a GameObject, enabled state.
namespace UnityEngine
{
  public class Component : Object
  {
    internal GameObject m_GameObject;

    public GameObject gameObject { get { return m_GameObject; } }
    public Transform transform { get { return m_GameObject.m_Transform; } }
    public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
    /// <summary>
    /// A tag that is not defined just gives false in this stub, where Unity reports an error for
    /// it.
    /// </summary>
    public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

    public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
    public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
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
