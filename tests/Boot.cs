using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// The engine is static: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The program started as the player starts it: Host.Start on a save folder, the boot scene, frames until the data is read.
static class Boot
{
  // A new install: a fresh save folder. Returns the folder, for a later Again().
  public static string Fresh()
  {
    string folder = Path.Combine(Path.GetTempPath(), "ProgramTests", Guid.NewGuid().ToString("N"));
    Again(folder);
    return folder;
  }

  // The program started again on that save folder.
  public static void Again(string folder)
  {
    Host.Start(folder);
    EngineHost.RunUntil(() => SaveManager.Initialized, 1f);
  }

  // A private method of the game's, called as the game calls it.
  public static object Call(object target, string method, params object[] args)
  {
    return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
  }
}
