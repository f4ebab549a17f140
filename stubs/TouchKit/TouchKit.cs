// Stand-in for prime31's TouchKit (the plug-in can't be had here): a hidden persistent object that feeds the engine's touches to the gesture recognizers every frame.
using System.Collections.Generic;
using UnityEngine;

public class TouchKit : MonoBehaviour
{
  private static TouchKit s_Instance;

  // The screen size the TKRects are given in; they are scaled to the real screen.
  public Vector2 designTimeResolution = new Vector2(320f, 480f);

  private readonly List<TKGestureRecognizer> m_Recognizers = new List<TKGestureRecognizer>();
  private GameObject m_SceneMarker;

  public static TouchKit instance
  {
    get
    {
      if (s_Instance == null)
      {
        GameObject obj = new GameObject("TouchKit");
        obj.hideFlags = HideFlags.HideInHierarchy;
        DontDestroyOnLoad(obj);
        s_Instance = obj.AddComponent<TouchKit>();
      }
      return s_Instance;
    }
  }

  // A recognizer belongs to the scene loaded when it was added (the game adds them from scene objects and
  // never removes them): when that scene unloads the recognizer goes with it, so a reloaded scene's
  // handlers don't run twice. A hidden object of the scene marks it: it's gone once the scene is.
  public static void addGestureRecognizer(TKGestureRecognizer recognizer)
  {
    TouchKit kit = instance;
    if (kit.m_SceneMarker == null)
    {
      kit.m_SceneMarker = new GameObject("TouchKitSceneMarker");
      kit.m_SceneMarker.hideFlags = HideFlags.HideInHierarchy;
    }
    recognizer.m_Scene = kit.m_SceneMarker;
    kit.m_Recognizers.Add(recognizer);
  }

  private void Update()
  {
    m_Recognizers.RemoveAll(r => r.m_Scene == null);
    Touch[] touches = Input.touches;
    foreach (TKGestureRecognizer recognizer in m_Recognizers.ToArray())
    {
      foreach (Touch touch in touches)
      {
        recognizer.Feed(touch);
      }
    }
  }

  // Design-time units to screen pixels, along x and y.
  internal static Vector2 ScreenScale
  {
    get
    {
      Vector2 design = instance.designTimeResolution;
      return new Vector2(Screen.width / design.x, Screen.height / design.y);
    }
  }

  // Screen pixels for a length in centimetres.
  internal static float Centimetres(float cm)
  {
    float dpi = Screen.dpi > 0f ? Screen.dpi : 160f;
    return cm * dpi / 2.54f;
  }
}

// What every recognizer shares: it follows one finger at a time.
public abstract class TKGestureRecognizer
{
  internal GameObject m_Scene;
  protected int m_FingerId = -1;
  protected Vector2 m_StartLocation;
  protected Vector2 m_Location;
  protected float m_StartTime;

  public Vector2 touchLocation()
  {
    return m_Location;
  }

  public Vector2 startTouchLocation()
  {
    return m_StartLocation;
  }

  internal void Feed(Touch touch)
  {
    if (touch.phase == TouchPhase.Began)
    {
      if (m_FingerId == -1 && Accepts(touch.position))
      {
        m_FingerId = touch.fingerId;
        m_StartLocation = touch.position;
        m_Location = touch.position;
        m_StartTime = Time.realtimeSinceStartup;
        Began();
      }
      return;
    }
    if (touch.fingerId != m_FingerId)
    {
      return;
    }
    m_Location = touch.position;
    if (touch.phase == TouchPhase.Moved)
    {
      Moved();
    }
    else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
    {
      m_FingerId = -1;
      Ended(touch.phase == TouchPhase.Canceled);
    }
  }

  protected virtual bool Accepts(Vector2 screenPosition)
  {
    return true;
  }

  protected virtual void Began()
  {
  }

  protected virtual void Moved()
  {
  }

  protected abstract void Ended(bool canceled);
}
