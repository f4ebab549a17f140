// Stand-in for UnityEngine's Collider (the engine can't be had here): the base of the colliders; Physics.Raycast skips a disabled one.
namespace UnityEngine
{
  public class Collider : Component
  {
    public bool enabled { get; set; } = true;
  }
}
