using System;
using System.IO;

// dotnet run --project host -- [script file] [TUNERFIELD=VALUE ...] [launch=promo|timed]
// Starts the game as the Unity player would, on the save folder ./save (or $PROGRAM_SAVE), and runs the script's
// commands one a line: wait SECONDS, tap X Y, swipe left|right|up|down, drag X1 Y1 X2 Y2 SECONDS, key KEYCODE,
// send OBJECT[#N] METHOD [ITEM], type OBJECT TEXT, show, quit ('#' comments and blank lines skipped). With no script: runs
// to the menus and stops.
// A FIELD=VALUE argument sets that Tuner value (the debug and cheat settings), e.g. cheatOrbs=5000 or cheatInvincible=true;
// launch=promo starts the promo build (PromoLauncher), launch=timed the timed launch into a run (TimedLaunchInGame).
public static class Program
{
  public static int Main(string[] args)
  {
    string save = Environment.GetEnvironmentVariable("PROGRAM_SAVE");
    if (string.IsNullOrEmpty(save)) save = Path.Combine(Directory.GetCurrentDirectory(), "save");
    string script = null;
    foreach (string arg in args)
    {
      int eq = arg.IndexOf('=');
      if (arg.StartsWith("launch=")) Host.Launch = arg.Substring(7);
      else if (eq > 0) Host.TunerSettings[arg.Substring(0, eq)] = arg.Substring(eq + 1);
      else script = arg;
    }
    Host.Start(save);
    if (script != null)
    {
      Host.Run(File.ReadAllLines(script));
    }
    else if (Host.RunToMenus())
    {
      Console.WriteLine("[host] menus are up after " + UnityEngine.Time.time.ToString("0.0") + " s of game time");
      Host.Command("show");
    }
    else
    {
      Console.WriteLine("[host] the code loaded the scene \"" + UnityEngine.EngineHost.LoadedScene + "\" (" + UnityEngine.Time.time.ToString("0.0") + " s of game time): stopped");
    }
    Host.Quit();
    return 0;
  }
}
