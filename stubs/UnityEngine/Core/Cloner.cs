// Stand-in for UnityEngine's Instantiate (the engine can't be had here): a deep copy of an object's hierarchy, references inside it pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
  // The game's scripts keep what Unity would serialize (public or [SerializeField] fields of serializable types), the rest
  // starts as a new script's would; the stand-ins' own types (engine, plug-ins) keep all their fields.
  internal static class Cloner
  {
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    const int MaxDepth = 10;

    internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
    {
      if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
      GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
      if (source == null)
      {
        // An asset such as a ScriptableObject is copied shallowly here, so its list and array
        // fields stay shared with the original; Unity's Instantiate gives the copy its own
        // serialized data.
        Object asset = original.CloneRaw();
        asset.name = original.name + "(Clone)";
        return asset;
      }
      var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      var pairs = new List<(Component from, Component to)>();
      GameObject root = CopyTree(source, map, pairs);
      foreach (var (from, to) in pairs) CopyFields(from, to, map);

      root.name = source.name + "(Clone)";
      root.m_IsAsset = true; // no lifecycle until it is in place
      Transform t = root.m_Transform;
      t.position = position ?? source.m_Transform.position;
      t.rotation = rotation ?? source.m_Transform.rotation;
      root.m_IsAsset = false;
      if (root.activeInHierarchy) Lifecycle.ActivationChanged(root, true);
      return map.TryGetValue(original, out object copy) ? (Object)copy : root;
    }

    // New objects and components for the whole tree, without lifecycle yet.
    static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
    {
      var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, m_ActiveSelf = source.m_ActiveSelf, hideFlags = source.hideFlags };
      map[source] = go;
      Transform from = source.m_Transform, to = go.m_Transform;
      map[from] = to;
      to.localPosition = from.localPosition;
      to.localRotation = from.localRotation;
      to.localScale = from.localScale;
      foreach (Component c in source.m_Components)
      {
        if (c is Transform || c.m_Destroyed) continue;
        var copy = (Component)Activator.CreateInstance(c.GetType(), true);
        copy.m_GameObject = go;
        if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
        go.m_Components.Add(copy);
        if (copy is MonoBehaviour mb) World.s_Behaviours.Add(mb);
        map[c] = copy;
        pairs.Add((c, copy));
      }
      foreach (Transform child in from.m_Children)
      {
        if (child.m_GameObject.m_Destroyed) continue;
        GameObject childCopy = CopyTree(child.m_GameObject, map, pairs);
        childCopy.m_Transform.m_Parent = to;
        to.m_Children.Add(childCopy.m_Transform);
      }
      return go;
    }

    static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
    {
      for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
        foreach (FieldInfo f in t.GetFields(Fields))
          if (IsStandIn(t) || IsSerialized(f)) f.SetValue(to, Copy(f.GetValue(from), map, depth + 1));
    }

    static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }
    static bool Marked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

    // Unity's rule for a script's field: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.
    static bool IsSerialized(FieldInfo f)
    {
      if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
      if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
      Type t = f.FieldType;
      // A multidimensional array passes by its element type, so the copy gets a clone of it here;
      // Unity does not serialize such arrays, leaving the new script's own value.
      if (t.IsArray) t = t.GetElementType();
      else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
      return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsStandIn(t) || Marked(t) && !typeof(IEnumerable).IsAssignableFrom(t);
    }

    static object Copy(object value, Dictionary<object, object> map, int depth)
    {
      // A null field stays null in the copy here; Unity's serializer gives a null field of a
      // [Serializable] class a new default instance.
      if (value == null) return null;
      if (value is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
      Type t = value.GetType();
      if (t.IsPrimitive || t.IsEnum || value is string || depth > MaxDepth || value is Delegate) return value;
      if (value is Array array)
      {
        Array newArray = (Array)array.Clone();
        if (t.GetArrayRank() == 1)
          for (int i = 0; i < array.Length; i++) newArray.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
        return newArray;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
      {
        var list = (IList)Activator.CreateInstance(t);
        foreach (object item in (IList)value) list.Add(Copy(item, map, depth + 1));
        return list;
      }
      if (!IsStandIn(t) && !Marked(t)) return value;
      if (IsStandIn(t) && t.IsValueType && t.Namespace == "UnityEngine") return value;
      object target = t.IsValueType || t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null
        ? RuntimeHelpers.GetUninitializedObject(t)
        : Activator.CreateInstance(t, true);
      CopyFields(value, target, map, depth);
      return target;
    }
  }
}
