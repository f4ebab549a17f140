// Stand-in for the Unity player's own loop (the engine can't be had here): the one surface the host and the tests drive the engine through.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
  public static class EngineHost
  {
    // Seconds of unscaled time one Frame() lasts (Time.deltaTime is this times Time.timeScale).
    public static float FrameTime { get; set; } = 1f / 30f;

    // Builds the named scene's objects; called at the end of the frame in which Application.LoadLevel(Async) asked for it, after the old scene is gone.
    public static Action<string> SceneBuilder { get; set; }

    // Tried first by Resources.Load(path, type); a null answer falls back to a blank placeholder.
    public static Func<string, Type, Object> ResourceLoader { get; set; }

    // Application.persistentDataPath, where PlayerPrefs.Save() writes; set it before the first PlayerPrefs use (or call Reset() after).
    public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "Program", "persistent");

    // What Application.platform and Application.systemLanguage answer (read once by GameSettings' static fields).
    public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsEditor;
    public static SystemLanguage Language { get; set; } = SystemLanguage.English;

    // True once the player has closed (Application.Quit() at the end of its frame, or Quit()); the host stops running frames.
    public static bool QuitRequested { get; set; }

    // The player closes (once): every script of an active object gets OnApplicationQuit, PlayerPrefs are written as Unity
    // writes them on quitting, and QuitRequested turns true.
    public static void Quit()
    {
      World.s_QuitPending = false;
      if (QuitRequested) return;
      QuitRequested = true;
      foreach (MonoBehaviour mb in World.s_Behaviours.ToArray())
        if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Lifecycle.Call(mb, "OnApplicationQuit");
      PlayerPrefs.Save();
    }

    // Every Debug.LogError / LogException message (exceptions thrown by scripts are logged so and the frame goes on).
    public static List<string> Errors { get; } = new List<string>();

    // The name of the scene loaded last (also Application.loadedLevelName).
    public static string LoadedScene { get { return Application.s_LoadedLevelName; } }

    // Input feed: a finger (id) goes down, moves, or lifts at screen pixels (x, y) (origin bottom-left). Each takes effect at the
    // next Frame(); a finger has one event a frame (Began, Moved, Ended), later ones wait for the next frames.
    public static void TouchDown(int id, float x, float y) { Input.FeedTouch(id, TouchPhase.Began, x, y); }
    public static void TouchMove(int id, float x, float y) { Input.FeedTouch(id, TouchPhase.Moved, x, y); }
    public static void TouchUp(int id, float x, float y) { Input.FeedTouch(id, TouchPhase.Ended, x, y); }

    // A key pressed for the next frame, released the frame after (GetKeyUp).
    public static void PressKey(KeyCode key) { Input.FeedKey(key); }

    // An inactive, out-of-scene object to build a prefab on: its scripts get no Awake until a copy is instantiated; it survives loads.
    public static GameObject NewPrefab(string name) { return new GameObject(name) { m_IsAsset = true }; }

    // One frame in Unity's order: time and input move on; Start for new scripts; the fixed steps due (FixedUpdate, then
    // WaitForFixedUpdate resumes); Start for scripts added since; Update, then yield null / WaitForSeconds / AsyncOperation
    // resumes; LateUpdate; WaitForEndOfFrame resumes; Destroy()ed objects go; a pending level load; a pending Application.Quit().
    public static void Frame()
    {
      Time.BeginFrame(FrameTime);
      Input.BeginFrame(FrameTime);
      Lifecycle.RunStarts();
      while (Time.NextFixedStep())
      {
        Lifecycle.RunUpdate("FixedUpdate");
        Rigidbody.Simulate(Time.fixedDeltaTime);
        Scheduler.ResumeFixed();
      }
      Lifecycle.RunStarts();
      Lifecycle.RunUpdate("Update");
      Scheduler.ResumeUpdate();
      Lifecycle.RunUpdate("LateUpdate");
      Scheduler.ResumeEndOfFrame();
      World.DestroyDue();
      World.LoadPending();
      if (World.s_QuitPending) Quit();
    }

    // Runs frames for that many seconds of unscaled time.
    public static void RunSeconds(float seconds)
    {
      int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
      for (int i = 0; i < frames; i++) Frame();
    }

    // Runs frames until the condition holds (checked before each frame) or maxSeconds pass; true if it held.
    public static bool RunUntil(Func<bool> condition, float maxSeconds)
    {
      for (float t = 0f; t <= maxSeconds; t += FrameTime)
      {
        if (condition()) return true;
        Frame();
      }
      return condition();
    }

    // A fresh start for the next test: every object destroyed (the kept ones too, OnDisable/OnDestroy run), coroutines, invokes,
    // pending loads, loaded resources, input, errors and QuitRequested cleared, Time at 0, PlayerPrefs read again from the save file.
    public static void Reset()
    {
      World.Clear();
      Scheduler.Clear();
      Resources.Clear();
      Input.Reset();
      Time.Reset();
      Application.s_LoadedLevelName = "";
      QuitRequested = false;
      Errors.Clear();
      PlayerPrefs.Load();
    }
  }
}
