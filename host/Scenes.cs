using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// What the scene files held: the objects of each scene, their names, serialized fields and wiring; art blank.
// Roots are built inactive and woken together at the end, as a scene's objects are deserialized before any Awake.
public static partial class Scenes
{
  static readonly List<GameObject> s_Roots = new List<GameObject>();
  static readonly Assembly s_Game = typeof(Tuner).Assembly;

  // The last scene the code loaded that has no builder yet (null while every load was built).
  public static string Unbuilt;

  // EngineHost.SceneBuilder: the scene the code loads by name.
  public static void Build(string scene)
  {
    Unbuilt = null;
    // Each scene brings its own skybox (the scenes' scripts set it to null as they end).
    RenderSettings.skybox = new Material(Shader.Find("Skybox/6 Sided"));
    switch (scene)
    {
      case SplashEN: case SplashCHS: BuildSimpleSplash(); break;
      case "GameSplash": BuildGameSplash(); break;
      case "Menus": BuildMenus(); break;
      case "InGame": BuildInGame(false); break;
      case "PromoInGame": BuildInGame(true); break;
      case "Credits": BuildCredits(); break;
      default: Unbuilt = scene; Debug.Log("[host] the scene \"" + scene + "\" isn't built yet"); break;
    }
    Wake();
  }

  // ---- helpers ----

  // A scene root, inactive until Wake(), with the components given (added in this order: their Start runs in this order).
  static GameObject Root(string name, params Type[] components)
  {
    var go = new GameObject(name);
    go.SetActive(false);
    s_Roots.Add(go);
    foreach (Type t in components) Add(go, t);
    return go;
  }

  // A component as the editor adds it: a particle system comes with its renderer.
  static Component Add(GameObject go, Type type)
  {
    Component c = go.AddComponent(type);
    if (type == typeof(ParticleSystem)) go.AddComponent<ParticleSystemRenderer>();
    return c;
  }

  static T Root<T>(string name) where T : Component { return Root(name, typeof(T)).GetComponent<T>(); }

  static GameObject Child(GameObject parent, string name, params Type[] components)
  {
    var go = new GameObject(name);
    go.transform.parent = parent.transform;
    foreach (Type t in components) Add(go, t);
    return go;
  }

  static T Child<T>(GameObject parent, string name) where T : Component { return Child(parent, name, typeof(T)).GetComponent<T>(); }

  static T Child<T>(Component parent, string name) where T : Component { return Child<T>(parent.gameObject, name); }

  // A prefab: out of the scene (no Awake until copied), kept across loads.
  static GameObject Prefab(string name, params Type[] components)
  {
    GameObject go = EngineHost.NewPrefab(name);
    foreach (Type t in components) Add(go, t);
    return go;
  }

  // The scene's roots wake: Awake and OnEnable now, Start at the next frame.
  static void Wake()
  {
    // Every text of the scenes carries its FontTypeSetter, through which TextVault switches the language.
    foreach (GameObject go in s_Roots)
      if (go) foreach (tk2dTextMesh t in go.GetComponentsInChildren<tk2dTextMesh>(true))
        if (t.GetComponent<FontTypeSetter>() == null) t.gameObject.AddComponent<FontTypeSetter>();
    foreach (GameObject go in s_Roots) if (go) go.SetActive(true);
    s_Roots.Clear();
  }

  static FieldInfo Field(Type type, string name)
  {
    for (Type t = type; t != null; t = t.BaseType)
    {
      FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
      if (f != null) return f;
    }
    throw new MissingFieldException(type.Name, name);
  }

  // A serialized field set as the scene file would.
  public static void Set(object target, string field, object value) { Field(target.GetType(), field).SetValue(target, value); }

  public static object Get(object target, string field) { return Field(target.GetType(), field).GetValue(target); }

  // A private method of the game's, called as the game calls it.
  public static object Call(object target, string method, params object[] args)
  {
    return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
  }

  // Blank children for a serialized array of components, one a name.
  static T[] Children<T>(Component parent, params string[] names) where T : Component
  {
    return names.Select(n => Child<T>(parent.gameObject, n)).ToArray();
  }

  static string[] Numbered(string name, int count, bool firstBare = false)
  {
    return Enumerable.Range(1, count).Select(i => firstBare && i == 1 ? name : name + i).ToArray();
  }

  static TextAsset Text(string relativePath)
  {
    string file = Path.Combine(Host.DataFolder, relativePath);
    if (!File.Exists(file)) { Debug.LogError("[host] missing data file " + file); return null; }
    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
  }

  static TextAsset[] Texts(string folder, string pattern)
  {
    string dir = Path.Combine(Host.DataFolder, folder);
    if (!Directory.Exists(dir)) { Debug.LogError("[host] missing data folder " + dir); return new TextAsset[0]; }
    return Directory.GetFiles(dir, pattern).OrderBy(f => f, StringComparer.Ordinal)
      .Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
  }

  // Scripts a blank of which would run a scene of its own (CreditsManager, Game): their references stay empty unless wired.
  static readonly HashSet<Type> s_NeverBlank = new HashSet<Type> { typeof(CreditsManager), typeof(Game) };

  static bool IsSerialized(FieldInfo f)
  {
    if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
    return f.IsPublic || f.IsDefined(typeof(SerializeField));
  }

  // What Unity's deserialization gives a field the scene left empty, on every script of the object and its children:
  // "" for a string, a list, a curve or [Serializable] class, and for a reference to a GameObject, a component or an
  // asset the scene's shared object of that type (s_Shared) or else a blank of it (a child GameObject with the component).
  // Arrays of plain parts get four blanks, icon lookups one entry per slot; blank scripts are filled `depth` levels down.
  static void Fill(GameObject go, int depth = 3)
  {
    foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
      if (s_Game == mb.GetType().Assembly) FillFields(mb, mb.gameObject, depth);
  }

  static void FillFields(object target, GameObject owner, int depth)
  {
    Defaults(target);
    for (Type t = target.GetType(); t != null && t.Assembly == s_Game; t = t.BaseType)
      foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
      {
        if (!IsSerialized(f)) continue;
        object value = f.GetValue(target);
        bool empty = value == null || (value is UnityEngine.Object o && !o);
        if (!empty || s_NeverBlank.Contains(f.FieldType)) continue;
        Component shared = s_Shared.Values.FirstOrDefault(c => f.FieldType.IsInstanceOfType(c));
        if (shared != null) { f.SetValue(target, shared); continue; }
        PerkIconLookup[] early;
        if (s_PerkSets.TryGetValue(t.Name + "." + f.Name, out early)) { f.SetValue(target, early); continue; }
        object blank = Blank(f.FieldType, f.Name, owner, depth);
        if (blank != null) f.SetValue(target, blank);
      }
  }

  // Values a blank of some scripts needs to run, as their prefabs held them.
  static void Defaults(object target)
  {
    if (target is GlowingItem glow)
    {
      Set(glow, "normalColor", "FFFFFF");
      Set(glow, "glowColor", "FFD27F");
    }
    // A HUD counter: seven digits (a run's score) at the text's own size, unless its place set its own.
    if (target is HudCounter counter && (int)Get(counter, "digits") == 0) SetAll(counter, "digits", 7, "scale", 1f);
  }

  static object Blank(Type type, string name, GameObject owner, int depth)
  {
    string childName = name.StartsWith("m_") ? name.Substring(2) : name;
    if (type == typeof(string)) return "";
    if (type == typeof(ConsumableIconLookup[])) return ConsumableLookups(owner);
    if (type == typeof(PerkIconLookup[])) return PerkLookups(owner, childName);
    if (type.IsArray)
    {
      // Arrays of plain parts (objects, texts, sprites, effects) get a few blanks; arrays of the game's scripts are wired by hand.
      Type e = type.GetElementType();
      bool plain = e == typeof(GameObject) || (typeof(Component).IsAssignableFrom(e) && e.Assembly != s_Game && !e.IsAbstract);
      Array array = System.Array.CreateInstance(e, plain ? 4 : 0);
      for (int i = 0; i < array.Length; i++) array.SetValue(Blank(e, childName + (i + 1), owner, depth), i);
      return array;
    }
    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
    if (type == typeof(AnimationCurve)) return new AnimationCurve();
    if (type == typeof(GameObject)) return Child(owner, childName);
    if (type == typeof(Transform)) return Child(owner, childName).transform;
    if (type == typeof(MeshRenderer)) return MeshChild(owner, childName).GetComponent<MeshRenderer>();
    if (typeof(Component).IsAssignableFrom(type))
    {
      if (type.IsAbstract) return null;
      Component c = Child(owner, childName, type).GetComponent(type);
      if (depth > 0 && c is MonoBehaviour && type.Assembly == s_Game) FillFields(c, c.gameObject, depth - 1);
      return c;
    }
    if (typeof(UnityEngine.Object).IsAssignableFrom(type))
    {
      if (type.IsAbstract || type == typeof(TextAsset)) return null;
      try { var asset = (UnityEngine.Object)Activator.CreateInstance(type, true); asset.name = childName; return asset; }
      catch (MissingMethodException) { return null; }
    }
    if (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(type);
    return null;
  }

  // A child with a mesh and a blank material (what an art object has; scripts read its renderer's material).
  static GameObject MeshChild(GameObject parent, string name)
  {
    GameObject go = Child(parent, name, typeof(MeshRenderer));
    go.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = name };
    return go;
  }

  // ---- icon lookups: one entry per perk slot (two weapons) or consumable ----

  // Sets made before the scripts that read them: a PerkIconLookup makes its icons in its Start, which must come first.
  static readonly Dictionary<string, PerkIconLookup[]> s_PerkSets = new Dictionary<string, PerkIconLookup[]>();

  static void PreparePerkLookups(params Type[] users)
  {
    s_PerkSets.Clear();
    GameObject root = Root("PerkIconLookups");
    foreach (Type user in users)
      for (Type t = user; t != null && t.Assembly == s_Game; t = t.BaseType)
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (f.FieldType == typeof(PerkIconLookup[]) && IsSerialized(f))
            s_PerkSets[t.Name + "." + f.Name] = PerkLookups(root, t.Name);
  }

  static PerkIconLookup[] PerkLookups(GameObject owner, string prefix)
  {
    var list = new List<PerkIconLookup>();
    for (int i = 0; i < 8; i++)
    {
      EShipSlot slot = (EShipSlot)i;
      for (int w = 0; w < (slot == EShipSlot.Weapon ? 2 : 1); w++)
      {
        EWeaponType weapon = slot == EShipSlot.Weapon ? (EWeaponType)w : EWeaponType.Max;
        PerkIconLookup lookup = Child<PerkIconLookup>(owner, prefix + slot + (slot == EShipSlot.Weapon ? weapon.ToString() : ""));
        Set(lookup, "slotType", slot);
        Set(lookup, "weaponType", weapon);
        Set(lookup, "icon", MeshChild(lookup.gameObject, "Icon" + lookup.name));
        list.Add(lookup);
      }
    }
    return list.ToArray();
  }

  static ConsumableIconLookup[] ConsumableLookups(GameObject owner)
  {
    var lookups = new ConsumableIconLookup[6];
    for (int i = 0; i < 6; i++)
    {
      lookups[i] = Child<ConsumableIconLookup>(owner, "Consumable" + (EConsumableType)i);
      Set(lookups[i], "consumableType", (EConsumableType)i);
      Set(lookups[i], "iconColor", MeshChild(lookups[i].gameObject, "IconColor"));
      Set(lookups[i], "iconGrey", MeshChild(lookups[i].gameObject, "IconGrey"));
    }
    return lookups;
  }

  // Resources.Load for what the project's Resources folder held: audio clips and (blank) prefabs with a mesh.
  public static UnityEngine.Object LoadResource(string path, Type type)
  {
    string name = path.Substring(path.LastIndexOf('/') + 1);
    if (path.StartsWith("Audio/")) return new AudioClip { name = name };
    if (path.StartsWith("Prefabs/") && (type == typeof(UnityEngine.Object) || type == typeof(GameObject)))
    {
      GameObject prefab = EngineHost.NewPrefab(name);
      MeshChild(prefab, "Mesh");
      return prefab;
    }
    return null;
  }
}
