// Stand-in for UnityEngine's AnimationState (the engine can't be had here): one named clip's playback state, kept and readable.
namespace UnityEngine
{
  public class AnimationState
  {
    public AnimationState(string name) { this.name = name; }

    public string name { get; set; }
    public bool enabled { get; set; }
    public float time { get; set; }
    public float speed { get; set; } = 1f;
  }
}
