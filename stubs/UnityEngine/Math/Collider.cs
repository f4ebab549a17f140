// Stand-in for UnityEngine's Collider (the engine can't be had here): the base of the colliders Physics.Raycast tests against.
namespace UnityEngine
{
  public class Collider : Component
  {
    public bool enabled { get; set; } = true;

    public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

    // The distance along the ray (origin, unit direction) to this collider's surface, or -1 for a miss.
    internal virtual float IntersectRay(Ray ray, out Vector3 normal)
    {
      normal = Vector3.zero;
      return -1f;
    }
  }
}
