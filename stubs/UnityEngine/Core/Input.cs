// Stand-in for UnityEngine's Input (the engine can't be had here): touches and keys, fed by the host frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
  public static class Input
  {
    static readonly List<Touch> s_Touches = new List<Touch>();
    static readonly List<(int id, TouchPhase phase, Vector2 pos)> s_TouchFeed = new List<(int, TouchPhase, Vector2)>();
    static readonly List<KeyCode> s_KeyFeed = new List<KeyCode>();
    static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

    public static Touch[] touches { get { return s_Touches.ToArray(); } }
    public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
    /// <summary>
    /// Only this frame's key-ups are cleared here; Unity resets all axes and buttons for one frame.
    /// </summary>
    public static void ResetInputAxes() { s_Up.Clear(); }

    internal static void FeedTouch(int id, TouchPhase phase, float x, float y) { s_TouchFeed.Add((id, phase, new Vector2(x, y))); }
    internal static void FeedKey(KeyCode key) { s_KeyFeed.Add(key); }

    // The start of a frame: ended touches go, the fed events apply (one per finger a frame, the rest wait).
    internal static void BeginFrame(float deltaTime)
    {
      s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
      for (int i = 0; i < s_Touches.Count; i++)
      {
        Touch t = s_Touches[i];
        t.phase = TouchPhase.Stationary;
        t.deltaPosition = Vector2.zero;
        s_Touches[i] = t;
      }
      var usedIds = new HashSet<int>();
      foreach (var e in s_TouchFeed.ToArray())
      {
        if (!usedIds.Add(e.id)) continue;
        s_TouchFeed.Remove(e);
        int i = s_Touches.FindIndex(t => t.fingerId == e.id);
        if (e.phase == TouchPhase.Began)
        {
          if (i >= 0) s_Touches.RemoveAt(i);
          // tapCount is always 1 here; Unity counts quick repeated taps.
          s_Touches.Add(new Touch { fingerId = e.id, position = e.pos, phase = TouchPhase.Began, tapCount = 1, deltaTime = deltaTime });
        }
        else if (i >= 0)
        {
          Touch t = s_Touches[i];
          t.deltaPosition = e.pos - t.position;
          t.position = e.pos;
          t.phase = e.phase;
          t.deltaTime = deltaTime;
          s_Touches[i] = t;
        }
      }
      s_Up.Clear();
      s_Up.UnionWith(s_Held);
      s_Held.Clear();
      foreach (KeyCode k in s_KeyFeed) { s_Held.Add(k); s_Up.Remove(k); }
      s_KeyFeed.Clear();
    }

    internal static void Reset()
    {
      s_Touches.Clear(); s_TouchFeed.Clear(); s_KeyFeed.Clear();
      s_Held.Clear(); s_Up.Clear();
    }
  }

  public struct Touch
  {
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; set; }
    public float deltaTime { get; set; }
    public TouchPhase phase { get; set; }
    public int tapCount { get; set; }
  }

  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

  public enum KeyCode
  {
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    Menu = 319, Mouse0 = 323, Mouse1, Mouse2
  }
}
