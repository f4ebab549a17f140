// Stand-in for UnityEngine's AudioSettings (the engine can't be had here): a fixed output rate.
namespace UnityEngine
{
  public static class AudioSettings
  {
    public static int outputSampleRate { get { return 44100; } }
  }
}
