// Stand-in for UnityEngine's BoxCollider (the engine can't be had here): a box from center and size in the object's space, hit by rays through the slab test.
using System;

namespace UnityEngine
{
  public class BoxCollider : Collider
  {
    public Vector3 center { get; set; } = Vector3.zero;
    public Vector3 size { get; set; } = Vector3.one;

    // The world box around this one, turned, scaled and placed by the transform.
    public Bounds bounds { get { return Renderer.BoxBounds(transform, center, size); } }

    // The distance along the ray (origin, unit direction) to the box turned by the transform's rotation, placed at its position
    // and scaled by its lossyScale, or -1 for a miss.
    internal float IntersectRay(Ray ray, out Vector3 normal)
    {
      normal = Vector3.zero;
      Quaternion rotation = transform.rotation;
      Quaternion inverse = Quaternion.Inverse(rotation);
      Vector3 scale = transform.lossyScale;
      Vector3 o3 = inverse * (ray.origin - transform.position);
      Vector3 d3 = inverse * ray.direction;
      Vector3 c3 = Vector3.Scale(center, scale);
      Vector3 h3 = Vector3.Scale(size, scale) * 0.5f;
      float[] origin = { o3.x, o3.y, o3.z };
      float[] direction = { d3.x, d3.y, d3.z };
      float[] boxCenter = { c3.x, c3.y, c3.z };
      float[] half = { h3.x, h3.y, h3.z };
      float tMin = float.NegativeInfinity;
      float tMax = float.PositiveInfinity;
      int axisHit = -1;
      float signHit = 0f;
      for (int axis = 0; axis < 3; axis++)
      {
        float lo = boxCenter[axis] - Math.Abs(half[axis]);
        float hi = boxCenter[axis] + Math.Abs(half[axis]);
        float o = origin[axis];
        float d = direction[axis];
        if (Math.Abs(d) < 1E-12f)
        {
          if (o < lo || o > hi) return -1f;
          continue;
        }
        float t1 = (lo - o) / d;
        float t2 = (hi - o) / d;
        float sign = -1f;
        if (t1 > t2)
        {
          float swap = t1;
          t1 = t2;
          t2 = swap;
          sign = 1f;
        }
        if (t1 > tMin)
        {
          tMin = t1;
          axisHit = axis;
          signHit = sign;
        }
        if (t2 < tMax) tMax = t2;
        if (tMin > tMax) return -1f;
      }
      if (tMax < 0f) return -1f;
      // A ray starting inside the box doesn't hit it, as in Unity.
      if (tMin < 0f) return -1f;
      Vector3 localNormal = new Vector3(axisHit == 0 ? signHit : 0f, axisHit == 1 ? signHit : 0f, axisHit == 2 ? signHit : 0f);
      normal = rotation * localNormal;
      return tMin;
    }
  }
}
