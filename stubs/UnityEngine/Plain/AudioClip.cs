// Stand-in for UnityEngine's AudioClip (the engine can't be had here): a named clip, no sound.
namespace UnityEngine
{
  public class AudioClip : Object
  {
  }
}
