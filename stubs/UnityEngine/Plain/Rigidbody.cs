// Stand-in for UnityEngine's Rigidbody (the engine can't be had here): no forces or collisions; each physics step moves an
// active body by its velocity (what the game's bullets rest on), nothing more.
using System.Collections.Generic;

namespace UnityEngine
{
  public class Rigidbody : Component
  {
    static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();

    public Rigidbody() { s_Bodies.Add(this); }

    public Vector3 velocity { get; set; }
    public Vector3 angularVelocity { get; set; }

    // The physics step after FixedUpdate: active bodies move on by their velocity.
    internal static void Simulate(float deltaTime)
    {
      s_Bodies.RemoveAll(b => !b);
      foreach (Rigidbody b in s_Bodies.ToArray())
        if (b.velocity != Vector3.zero && b.gameObject.activeInHierarchy) b.transform.position += b.velocity * deltaTime;
    }
  }
}
