// Stand-in for UnityEngine's Debug (the engine can't be had here): the log goes to standard output; errors are also kept for the host.
using System;

namespace UnityEngine
{
  public static class Debug
  {
    public static void Log(object message) { Console.WriteLine(message); }
    public static void LogError(object message)
    {
      Console.WriteLine("Error: " + message);
      EngineHost.Errors.Add(Convert.ToString(message));
    }
    public static void LogException(Exception exception)
    {
      Console.WriteLine("Exception: " + exception);
      EngineHost.Errors.Add(exception.ToString());
    }
  }
}
