// Stand-in for UnityEngine's Rigidbody (the engine can't be had here): plain state, nothing simulated.
namespace UnityEngine
{
  public class Rigidbody : Component
  {
    public Vector3 velocity { get; set; }
    public Vector3 angularVelocity { get; set; }
  }
}
