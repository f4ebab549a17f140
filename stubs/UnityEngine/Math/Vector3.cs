// Stand-in for UnityEngine's Vector3 (the engine can't be had here): the real vector math.
using System;

namespace UnityEngine
{
  public struct Vector3
  {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0f; }

    public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
    public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
    public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
    public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
    public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
    public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
    public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
    public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

    public float sqrMagnitude { get { return x * x + y * y + z * z; } }
    public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

    // Length 1, or zero for a vector too short to have a direction.
    public Vector3 normalized
    {
      get
      {
        float mag = magnitude;
        return mag > 1E-05f ? this / mag : zero;
      }
    }

    public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

    public static Vector3 Cross(Vector3 a, Vector3 b)
    {
      return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

    public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

    // t is clamped to [0, 1].
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
      t = Mathf.Clamp01(t);
      return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    // The direction turns by part t of the angle between them, the length goes linearly; t is clamped to [0, 1].
    public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
    {
      t = Mathf.Clamp01(t);
      float magA = a.magnitude;
      float magB = b.magnitude;
      if (magA < 1E-06f || magB < 1E-06f) return Lerp(a, b, t);
      return Turn(a / magA, b / magB, t) * (magA + (magB - magA) * t);
    }

    // Turns current towards target by at most maxRadiansDelta, its length changing by at most maxMagnitudeDelta.
    public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
    {
      float magA = current.magnitude;
      float magB = target.magnitude;
      float length = Math.Abs(magB - magA) <= maxMagnitudeDelta ? magB : magA + Math.Sign(magB - magA) * maxMagnitudeDelta;
      if (magA < 1E-06f || magB < 1E-06f)
      {
        Vector3 delta = target - current;
        float dist = delta.magnitude;
        return dist <= maxMagnitudeDelta || dist == 0f ? target : current + delta / dist * maxMagnitudeDelta;
      }
      Vector3 dirA = current / magA;
      Vector3 dirB = target / magB;
      float angle = (float)Math.Acos(Mathf.Clamp(Dot(dirA, dirB), -1f, 1f));
      if (angle < 1E-06f) return dirB * length;
      return Turn(dirA, dirB, Math.Min(1f, maxRadiansDelta / angle)) * length;
    }

    // The unit direction part t of the way from dirA to dirB, about the axis between them.
    private static Vector3 Turn(Vector3 dirA, Vector3 dirB, float t)
    {
      float angle = (float)Math.Acos(Mathf.Clamp(Dot(dirA, dirB), -1f, 1f));
      if (angle < 1E-06f) return dirB;
      Vector3 axis = Cross(dirA, dirB);
      if (axis.sqrMagnitude < 1E-12f)
      {
        // Opposite directions: turn about any axis perpendicular to dirA.
        axis = Cross(dirA, Math.Abs(dirA.x) < 0.9f ? right : up);
      }
      return Quaternion.AngleAxis(angle * t * Mathf.Rad2Deg, axis) * dirA;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

    // Unity's == treats vectors closer than 1e-5 as equal.
    public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.9999994E-11f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

    public override bool Equals(object other)
    {
      return other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
    }

    public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }
  }
}
