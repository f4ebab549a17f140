// Stand-in for UnityEngine's Quaternion (the engine can't be had here): the real rotation math, Euler angles in degrees applied Z, then X, then Y.
using System;

namespace UnityEngine
{
  /// <summary>
  /// Unity makes the component constructor, FromToRotation, Lerp and Normalize public; here they
  /// are private, so callers can reach only the members marked public.
  /// </summary>
  public struct Quaternion
  {
    public float x;
    public float y;
    public float z;
    public float w;

    private Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
      axis = axis.normalized;
      if (axis.sqrMagnitude < 1E-12f) return identity;
      float half = angle * Mathf.Deg2Rad * 0.5f;
      float s = (float)Math.Sin(half);
      return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
    }

    public static Quaternion Euler(float x, float y, float z)
    {
      return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    }

    public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

    // Degrees in [0, 360), read back from the rotation matrix R = Ry * Rx * Rz.
    public Vector3 eulerAngles
    {
      get
      {
        Quaternion q = Normalize(this);
        float m02 = 2f * (q.x * q.z + q.w * q.y);
        float m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
        float m10 = 2f * (q.x * q.y + q.w * q.z);
        float m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
        float m12 = 2f * (q.y * q.z - q.w * q.x);
        float ex, ey, ez;
        if (Math.Abs(m12) < 0.999999f)
        {
          ex = (float)Math.Asin(-m12);
          ey = (float)Math.Atan2(m02, m22);
          ez = (float)Math.Atan2(m10, m11);
        }
        else
        {
          float m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
          float m20 = 2f * (q.x * q.z - q.w * q.y);
          ex = m12 < 0f ? Mathf.PI * 0.5f : -Mathf.PI * 0.5f;
          ey = (float)Math.Atan2(-m20, m00);
          ez = 0f;
        }
        return new Vector3(Wrap360(ex * Mathf.Rad2Deg), Wrap360(ey * Mathf.Rad2Deg), Wrap360(ez * Mathf.Rad2Deg));
      }
    }

    private static float Wrap360(float degrees)
    {
      degrees %= 360f;
      if (degrees < 0f) degrees += 360f;
      return degrees >= 360f ? 0f : degrees;
    }

    // The rotation whose forward (+Z) is along forward and whose up is as close to upwards as it can be.
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
      Vector3 f = forward.normalized;
      // A zero forward gives identity, as Unity's does, but without the message Unity logs for a
      // zero viewing vector.
      if (f.sqrMagnitude < 1E-12f) return identity;
      Vector3 r = Vector3.Cross(upwards, f);
      if (r.sqrMagnitude < 1E-12f) return FromToRotation(Vector3.forward, f);
      r = r.normalized;
      Vector3 u = Vector3.Cross(f, r);
      return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
    }

    public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

    private static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
    {
      float trace = m00 + m11 + m22;
      Quaternion q;
      if (trace > 0f)
      {
        float s = (float)Math.Sqrt(trace + 1f) * 2f;
        q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
      }
      else if (m00 > m11 && m00 > m22)
      {
        float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
        q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      }
      else if (m11 > m22)
      {
        float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
        q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
      }
      else
      {
        float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
        q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
      }
      return Normalize(q);
    }

    private static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
    {
      Vector3 a = fromDirection.normalized;
      Vector3 b = toDirection.normalized;
      float dot = Vector3.Dot(a, b);
      if (dot < -0.999999f)
      {
        Vector3 axis = Vector3.Cross(a, Math.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up);
        return AngleAxis(180f, axis);
      }
      Vector3 c = Vector3.Cross(a, b);
      return Normalize(new Quaternion(c.x, c.y, c.z, 1f + dot));
    }

    private static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

    public static Quaternion Inverse(Quaternion q)
    {
      float n = Dot(q, q);
      if (n < 1E-12f) return q;
      return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }

    private static Quaternion Normalize(Quaternion q)
    {
      float mag = (float)Math.Sqrt(Dot(q, q));
      if (mag < 1E-12f) return identity;
      return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
    }

    private static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
      t = Mathf.Clamp01(t);
      float sign = Dot(a, b) < 0f ? -1f : 1f;
      return Normalize(new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
      t = Mathf.Clamp01(t);
      a = Normalize(a);
      b = Normalize(b);
      float dot = Dot(a, b);
      if (dot < 0f)
      {
        b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
        dot = -dot;
      }
      if (dot > 0.9995f) return Lerp(a, b, t);
      float theta = (float)Math.Acos(dot);
      float sinTheta = (float)Math.Sin(theta);
      float wa = (float)Math.Sin((1f - t) * theta) / sinTheta;
      float wb = (float)Math.Sin(t * theta) / sinTheta;
      return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      // v + 2w(u x v) + 2 u x (u x v), u = (x, y, z)
      Vector3 u = new Vector3(q.x, q.y, q.z);
      Vector3 t = Vector3.Cross(u, v) * 2f;
      return v + t * q.w + Vector3.Cross(u, t);
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }
  }
}
