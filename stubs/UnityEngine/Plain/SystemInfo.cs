// Stand-in for UnityEngine's SystemInfo (the engine can't be had here): fixed plain values for this machine.
namespace UnityEngine
{
  public static class SystemInfo
  {
    public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
    public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    /// <summary>
    /// Fixed at 2048 here; Unity reports the device's memory.
    /// </summary>
    public static int systemMemorySize { get { return 2048; } }
    public static int graphicsMemorySize { get { return 512; } }
  }
}
