using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

// The engine is static: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The program started as the player starts it: Host.Start on a save folder, the boot scene, frames until the data is read.
static class Boot
{
  // A new install: a fresh save folder. Returns the folder, for a later Again().
  public static string Fresh()
  {
    // A new Guid folder on every call, so no test starts on a save another test left.
    string folder = Path.Combine(Path.GetTempPath(), "ProgramTests", Guid.NewGuid().ToString("N"));
    Again(folder);
    return folder;
  }

  // The program started again on that save folder.
  public static void Again(string folder)
  {
    // The boot draws random numbers too (its data singletons pick their pockets): seeded, every start is the same.
    UnityEngine.Random.InitState(0);
    // Start reads the save folder given here, so Again on the same folder gives back what was
    // saved there.
    Host.Start(folder);
    // Frames run until the data is read, for at most one second.
    EngineHost.RunUntil(() => SaveManager.Initialized, 1f);
  }

  // A save whose tutorial is done (as SaveManager.DisableTutorial writes it), with what prepare adds to it, started again:
  // the next frames go to the menus. Returns the save folder.
  public static string Menus(Action prepare = null)
  {
    string folder = Fresh();
    SaveManager.DisableTutorial();
    prepare?.Invoke();
    // Written before the restart, so the restarted program reads the tutorial flag and whatever
    // prepare saved.
    PlayerPrefs.Save();
    Again(folder);
    return folder;
  }

  // A start (Menus or Run) with the ship invincible (the Tuner's cheatInvincible, with any other Tuner settings already given),
  // so that a run lasts however it goes; the settings are cleared after the start.
  public static string Invincible(Func<string> start)
  {
    // Set before start() because the start is what reads it. Clear drops every setting, including
    // ones the caller set before this call, so none reaches the next test.
    Host.TunerSettings["cheatInvincible"] = "true";
    try
    {
      return start();
    }
    finally
    {
      Host.TunerSettings.Clear();
    }
  }

  // Frames until the menus are up again (the Menus scene loaded, MenuHub started, its fade done).
  public static bool BackInMenus(float maxSeconds = 30f)
  {
    // RunToMenus runs only after the Menus scene is loaded and MenuHub is up.
    return EngineHost.RunUntil(() => EngineHost.LoadedScene == "Menus" && Host.MenusUp(), maxSeconds) && Host.RunToMenus();
  }

  // The lines of a job script of the host (host/scripts/NAME.txt).
  public static string[] Script(string name, [CallerFilePath] string here = "")
  {
    // CallerFilePath is this source file's path, so the script is found beside the tests folder
    // whatever the working directory is.
    return File.ReadAllLines(Path.Combine(Path.GetDirectoryName(here), "..", "host", "scripts", name + ".txt"));
  }

  // A run launched from the menus as run.txt launches it (the area, the launch, the taps through the intro), with Random
  // seeded so that it plays the same each time. Returns the save folder.
  public static string Run(int seed, Action prepare = null)
  {
    string folder = Menus(prepare);
    // Seeded after Menus, which seeds with 0, so the run depends only on seed.
    UnityEngine.Random.InitState(seed);
    // Stops before the first line starting "wait 4": only the launch part of run.txt is played.
    Host.Run(Script("run").TakeWhile(l => !l.StartsWith("wait 4")));
    return folder;
  }
}
