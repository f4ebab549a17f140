// Stand-in for UnityEngine's Transform (the engine can't be had here): the hierarchy, local values kept, world values through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Transform : Component, IEnumerable
  {
    internal Transform m_Parent;
    internal List<Transform> m_Children = new List<Transform>();

    internal Transform() { }

    public Vector3 localPosition { get; set; } = Vector3.zero;
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
      get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
      set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
    }
    public Quaternion rotation
    {
      get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
      set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
    }
    /// <summary>
    /// Scales multiply axis by axis here with rotations ignored, while Unity derives lossyScale
    /// from the world matrix. So under a parent scaled (2, 1, 1), a child turned 90 degrees about Z
    /// gets (2, 1, 1) here but can differ in Unity.
    /// </summary>
    public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }

    public Vector3 forward { get { return rotation * Vector3.forward; } }

    public Vector3 TransformPoint(Vector3 point)
    {
      Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
      return m_Parent == null ? p : m_Parent.TransformPoint(p);
    }
    public Vector3 InverseTransformPoint(Vector3 point)
    {
      Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
      return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
    }
    public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

    static Vector3 Divide(Vector3 v, Vector3 s)
    {
      return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
    }

    public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
    public void Rotate(Vector3 axis, float angle, Space relativeTo)
    {
      Quaternion turn = Quaternion.AngleAxis(angle, axis);
      if (relativeTo == Space.Self) localRotation = localRotation * turn;
      else rotation = turn * rotation;
    }
    public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
    public void LookAt(Vector3 worldPosition, Vector3 worldUp)
    {
      Vector3 direction = worldPosition - position;
      if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, worldUp);
    }

    public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
    public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

    // Moves this object under another (keeping its place in the world if asked); its activeInHierarchy may change with it.
    public void SetParent(Transform parent, bool worldPositionStays)
    {
      // Unity refuses a parent that is this object or one of its descendants; this stub makes no
      // such check.
      if (parent == m_Parent) return;
      Vector3 pos = position, scale = lossyScale;
      Quaternion rot = rotation;
      bool wasActive = m_GameObject.activeInHierarchy;
      if (m_Parent != null) m_Parent.m_Children.Remove(this);
      m_Parent = parent;
      if (parent != null) parent.m_Children.Add(this);
      if (worldPositionStays)
      {
        position = pos;
        rotation = rot;
        localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
      }
      if (wasActive != m_GameObject.activeInHierarchy) Lifecycle.ActivationChanged(m_GameObject, !wasActive);
    }

    // The descendant at a "a/b/c" path of child names, inactive ones too.
    public Transform Find(string name)
    {
      Transform t = this;
      foreach (string part in name.Split('/'))
      {
        t = t.m_Children.Find(c => c.name == part);
        if (t == null) return null;
      }
      return t;
    }

    // Like Unity: by index over the live list of children.
    public IEnumerator GetEnumerator()
    {
      for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i];
    }
  }
}
