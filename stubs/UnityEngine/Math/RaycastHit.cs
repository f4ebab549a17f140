// Stand-in for UnityEngine's RaycastHit (the engine can't be had here): what Physics.Raycast hit, where and how far.
namespace UnityEngine
{
  public struct RaycastHit
  {
    public Vector3 point { get; set; }
    public Vector3 normal { get; set; }
    public float distance { get; set; }
    public Collider collider { get; internal set; }
  }
}
