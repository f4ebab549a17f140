using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The Unity player's part: a fresh start on a save folder, the boot scene, the frame loop, and the script commands.
// Tests go through the same start: Host.Start(folder); Host.RunToMenus(); Host.Run(lines) or Host.Command(line).
public static class Host
{
  // Where the commands' output goes (show, errors of the script); tests may swap it for a StringWriter.
  public static TextWriter Out = Console.Out;

  // The folder holding the data files (TextData.xml, PocketData/, ...): Data/ beside the program, else src/Data up the tree.
  public static string DataFolder = FindDataFolder();

  // The device the player runs on: an Android phone (the back key, touches), as GameSettings reads it at the first start.
  public static RuntimePlatform Platform = RuntimePlatform.Android;

  // Which build starts: "" the game (the splash selection), "promo" the promo build (its menus hold PromoLauncher),
  // "timed" the timed launch into a run (the boot scene holds TimedLaunchInGame).
  public static string Launch = "";

  // Tuner values by field name, set on the Tuner as the boot scene is built: its debug and cheat settings.
  public static readonly Dictionary<string, string> TunerSettings = new Dictionary<string, string>();

  // Starts the program afresh on that save folder: the game's static state as in a new process, the engine emptied,
  // PlayerPrefs read from the folder, the scene builders set, the boot scene built.
  public static void Start(string saveFolder)
  {
    Directory.CreateDirectory(saveFolder);
    EngineHost.Platform = Platform;
    ResetGameStatics();
    EngineHost.PersistentDataPath = saveFolder;
    EngineHost.Reset();
    EngineHost.SceneBuilder = Scenes.Build;
    EngineHost.ResourceLoader = Scenes.LoadResource;
    Scenes.BuildBoot();
  }

  // Runs frames until the menus are up (MenuHub started and its fade-in done, the loading screen gone); false if the code
  // loads another scene first (from a fresh save: "InGame", the tutorial) or maxSeconds of game time pass.
  public static bool RunToMenus(float maxSeconds = 30f)
  {
    EngineHost.RunUntil(() => MenusUp() || (EngineHost.LoadedScene != "" && EngineHost.LoadedScene != "Menus" && !IsSplash()), maxSeconds);
    return MenusUp() && EngineHost.RunUntil(() => !BlackScreenFader1.IsFading, 5f);
  }

  static bool IsSplash() { return EngineHost.LoadedScene == Scenes.SplashEN || EngineHost.LoadedScene == Scenes.SplashCHS || EngineHost.LoadedScene == "GameSplash"; }

  public static bool MenusUp()
  {
    MenuHub hub = MenuHub.Instance;
    return hub != null && (bool)Scenes.Get(hub, "m_Initialized") && !LoadingScreen.Active;
  }

  // Runs script lines until the end or `quit` (or the game's Application.Quit); false if it stopped on quit.
  public static bool Run(IEnumerable<string> lines)
  {
    foreach (string line in lines)
      if (!Command(line)) return false;
    return true;
  }

  // One script line; false on `quit` or when the game asked to quit.
  public static bool Command(string line)
  {
    string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    if (a.Length == 0 || a[0].StartsWith("#")) return true;
    switch (a[0])
    {
      case "wait": EngineHost.RunSeconds(F(a[1])); break;
      case "tap": Tap(F(a[1]), F(a[2])); break;
      case "swipe": Swipe(a[1]); break;
      case "drag": Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4]), F(a[5])); break;
      case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
      case "send": Send(a[1], a[2], a.Length > 3 ? a[3] : null); break;
      case "type": TypeText(a[1], string.Join(" ", a.Skip(2))); break;
      case "show": foreach (string text in Shown()) Out.WriteLine(text); break;
      case "quit": return false;
      default: Out.WriteLine("unknown command: " + line); break;
    }
    if (EngineHost.QuitRequested) Out.WriteLine("[host] the game quit (Application.Quit)");
    return !EngineHost.QuitRequested;
  }

  // A finger down and up at screen pixels (origin bottom-left).
  public static void Tap(float x, float y)
  {
    EngineHost.TouchDown(0, x, y);
    EngineHost.Frame();
    EngineHost.TouchUp(0, x, y);
    EngineHost.Frame();
  }

  // A quick finger stroke across the screen's middle (over half its narrow side).
  public static void Swipe(string direction)
  {
    float cx = Screen.width * 0.5f, cy = Screen.height * 0.5f, d = Math.Min(Screen.width, Screen.height) * 0.6f;
    switch (direction.ToLowerInvariant())
    {
      case "left": Drag(cx + d * 0.5f, cy, cx - d * 0.5f, cy, 0.1f); break;
      case "right": Drag(cx - d * 0.5f, cy, cx + d * 0.5f, cy, 0.1f); break;
      case "up": Drag(cx, cy - d * 0.5f, cx, cy + d * 0.5f, 0.1f); break;
      case "down": Drag(cx, cy + d * 0.5f, cx, cy - d * 0.5f, 0.1f); break;
      default: Out.WriteLine("unknown swipe direction: " + direction); break;
    }
  }

  // A finger down at (x1, y1), moved each frame to (x2, y2) over that many seconds, then lifted.
  public static void Drag(float x1, float y1, float x2, float y2, float seconds)
  {
    int steps = Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameTime));
    EngineHost.TouchDown(0, x1, y1);
    EngineHost.Frame();
    for (int i = 1; i <= steps; i++)
    {
      float t = (float)i / steps;
      EngineHost.TouchMove(0, x1 + (x2 - x1) * t, y1 + (y2 - y1) * t);
      EngineHost.Frame();
    }
    EngineHost.TouchUp(0, x2, y2);
    EngineHost.Frame();
  }

  // A key pressed for one frame and released the next.
  public static void Key(KeyCode key)
  {
    EngineHost.PressKey(key);
    EngineHost.Frame();
    EngineHost.Frame();
  }

  // What a tk2d button wired in the scene does: the message to the object named so, with the tk2dUIItem named item if given.
  public static void Send(string objectName, string method, string itemName)
  {
    GameObject target = Find(objectName);
    if (target == null) { Out.WriteLine("send: no active object named " + objectName); return; }
    PopUp popup = target.GetComponentInParent<PopUp>();
    if (popup != null && !popup.Visible) { Out.WriteLine("send: " + objectName + " is in a closed popup"); return; }
    if (itemName == null) target.SendMessage(method);
    else
    {
      Transform inTarget = FindInChildren(target.transform, itemName);
      GameObject itemObject = inTarget != null ? inTarget.gameObject : GameObject.Find(itemName);
      tk2dUIItem item = itemObject != null ? itemObject.GetComponent<tk2dUIItem>() : null;
      if (item == null) { Out.WriteLine("send: no active tk2dUIItem named " + itemName); return; }
      target.SendMessage(method, item);
    }
    EngineHost.Frame();
  }

  // Text typed into the tk2dUITextInput of the object named so: the keyboard leaves it as the field's text.
  public static void TypeText(string objectName, string text)
  {
    GameObject target = Find(objectName);
    tk2dUITextInput input = target != null ? target.GetComponent<tk2dUITextInput>() : null;
    if (input == null) { Out.WriteLine("type: no active tk2dUITextInput named " + objectName); return; }
    input.Text = text;
    EngineHost.Frame();
  }

  // The active object of that name or path (as GameObject.Find); NAME#N the Nth of several (from 1): of the active objects so
  // named, or of the children so named of the object the path names before it.
  static GameObject Find(string name)
  {
    int hash = name.LastIndexOf('#');
    if (hash < 0) return GameObject.Find(name);
    int n = int.Parse(name.Substring(hash + 1));
    name = name.Substring(0, hash);
    int slash = name.LastIndexOf('/');
    GameObject parent = slash < 0 ? null : GameObject.Find(name.Substring(0, slash));
    IEnumerable<GameObject> all = slash < 0 ? UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
      : parent == null ? Enumerable.Empty<GameObject>() : parent.transform.Cast<Transform>().Select(t => t.gameObject);
    return all.Where(go => go.name == name.Substring(slash + 1) && go.activeInHierarchy).Skip(n - 1).FirstOrDefault();
  }

  static Transform FindInChildren(Transform parent, string name)
  {
    foreach (Transform child in parent)
    {
      if (child.name == name && child.gameObject.activeInHierarchy) return child;
      Transform found = FindInChildren(child, name);
      if (found != null) return found;
    }
    return null;
  }

  // The text of every active tk2dTextMesh (what the screen shows: the game hides texts by their layer), as "object: text";
  // a HudCounter's shown digits (one text each, made from the units up) as one number.
  public static List<string> Shown()
  {
    var list = new List<string>();
    var counters = new Dictionary<HudCounter, int>();
    GameObject ortho = GameObject.Find("CameraOrtho");
    foreach (tk2dTextMesh mesh in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>())
      if (!string.IsNullOrEmpty(mesh.text) && mesh.gameObject.layer != LayerUtils.LAYER_ID_HIDDEN && OnScreen(mesh, ortho))
      {
        HudCounter counter = mesh.transform.parent ? mesh.transform.parent.GetComponent<HudCounter>() : null;
        if (counter && counters.TryGetValue(counter, out int at)) { list[at] = list[at].Insert(list[at].IndexOf(": ") + 2, mesh.text); continue; }
        if (counter) counters[counter] = list.Count;
        list.Add(mesh.gameObject.name + ": " + mesh.text.Replace("\n", " / "));
      }
    return list;
  }

  // The player quitting: OnApplicationQuit on every script (SaveManager saves the lives there), then PlayerPrefs written.
  public static void Quit()
  {
    EngineHost.Quit();
  }

  // Not scaled to nothing nor faded out, nor moved aside out of the 2D camera's (ortho's) sight (as the menus hide a button), nor inside
  // a closed popup or a menu moved out of sight.
  static bool OnScreen(Component c, GameObject ortho)
  {
    if (c.transform.lossyScale.x == 0f || (c is tk2dTextMesh mesh && mesh.color.a == 0f)) return false;
    if (ortho != null && Math.Abs(c.transform.position.x - ortho.transform.position.x) > Screen.width) return false;
    PopUp popup = c.GetComponentInParent<PopUp>();
    if (popup != null && !popup.Visible) return false;
    MenuBase menu = c.GetComponentInParent<MenuBase>();
    // The area selection doesn't move in: it is put at its menu position to show and moved aside to hide (and fades).
    if (menu is MenuAreaSelection) return menu.transform.position == (Vector3)Scenes.Get(menu, "m_MenuPosition");
    return menu == null || (bool)Scenes.Call(menu, "AlmostMovedIn");
  }

  static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

  static string FindDataFolder()
  {
    string beside = Path.Combine(AppContext.BaseDirectory, "Data");
    if (Directory.Exists(beside)) return beside;
    for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
      if (Directory.Exists(Path.Combine(d.FullName, "src", "Data"))) return Path.Combine(d.FullName, "src", "Data");
    return beside;
  }

  // The game's static fields as a new process has them (Unity reloads them each start): their first values, kept at the first
  // start, are put back (collections as fresh copies; a readonly collection refilled in place).
  static List<(FieldInfo field, object value)> s_Statics;

  static void ResetGameStatics()
  {
    if (s_Statics == null)
    {
      s_Statics = new List<(FieldInfo, object)>();
      foreach (Type type in typeof(Tuner).Assembly.GetTypes())
      {
        if (type.ContainsGenericParameters) continue;
        try { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle); }
        catch (TypeInitializationException e) { Out.WriteLine("static init of " + type.Name + ": " + e.InnerException?.Message); continue; }
        foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (!f.IsLiteral) s_Statics.Add((f, Copy(f.GetValue(null))));
      }
      return;
    }
    foreach (var (f, value) in s_Statics)
    {
      if (!f.IsInitOnly) f.SetValue(null, Copy(value));
      else if (f.GetValue(null) is System.Collections.IList list && value is System.Collections.IList first && !list.IsFixedSize)
      {
        list.Clear();
        foreach (object item in first) list.Add(item);
      }
      else if (f.GetValue(null) is System.Collections.IDictionary map && value is System.Collections.IDictionary firstMap)
      {
        map.Clear();
        foreach (System.Collections.DictionaryEntry e in firstMap) map.Add(e.Key, e.Value);
      }
    }
  }

  static object Copy(object value)
  {
    if (value is Array array) return array.Clone();
    if (value is System.Collections.ICollection && value.GetType().IsGenericType)
    {
      Type t = value.GetType();
      try { return Activator.CreateInstance(t, value); } catch (MissingMethodException) { }
    }
    return value;
  }
}
