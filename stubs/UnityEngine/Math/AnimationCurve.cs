// Stand-in for UnityEngine's AnimationCurve (the engine can't be had here): keys evaluated by cubic Hermite interpolation with their tangents, clamped outside the keys.
using System;

namespace UnityEngine
{
  public class AnimationCurve
  {
    private Keyframe[] m_Keys;

    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

    // The keys, kept sorted by time.
    public Keyframe[] keys
    {
      get { return (Keyframe[])m_Keys.Clone(); }
      set
      {
        m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
        Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
      }
    }

    public int length { get { return m_Keys.Length; } }

    public float Evaluate(float time)
    {
      int count = m_Keys.Length;
      if (count == 0) return 0f;
      if (time <= m_Keys[0].time) return m_Keys[0].value;
      if (time >= m_Keys[count - 1].time) return m_Keys[count - 1].value;
      int i = 1;
      while (m_Keys[i].time < time) i++;
      Keyframe k0 = m_Keys[i - 1];
      Keyframe k1 = m_Keys[i];
      float dt = k1.time - k0.time;
      if (dt <= 0f) return k1.value;
      // An infinite tangent makes a step: the value holds until the next key.
      if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
      float s = (time - k0.time) / dt;
      float s2 = s * s;
      float s3 = s2 * s;
      return (2f * s3 - 3f * s2 + 1f) * k0.value
        + (s3 - 2f * s2 + s) * dt * k0.outTangent
        + (-2f * s3 + 3f * s2) * k1.value
        + (s3 - s2) * dt * k1.inTangent;
    }

    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
      float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
      return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
    }
  }
}
