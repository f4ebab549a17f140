// Stand-in for Pixelplacement's iTween (the plug-in can't be had here): the position shake the game uses; the sample scene's looping tweens are accepted and not played.
using System.Collections;
using UnityEngine;

public static class iTween
{
  // Shakes the object's position randomly within amount (each axis, easing out) for time seconds, then puts it back.
  public static void ShakePosition(GameObject target, Vector3 amount, float time)
  {
    iTweenShake shake = target.GetComponent<iTweenShake>();
    if (shake == null)
    {
      shake = target.AddComponent<iTweenShake>();
    }
    shake.Begin(amount, time);
  }

  public static void MoveBy(GameObject target, Hashtable args)
  {
  }

  public static void RotateBy(GameObject target, Hashtable args)
  {
  }

  public static Hashtable Hash(params object[] args)
  {
    Hashtable table = new Hashtable();
    // An odd last argument is dropped here. iTween logs an error for an odd count and returns
    // null.
    for (int i = 0; i + 1 < args.Length; i += 2)
    {
      table[args[i]] = args[i + 1];
    }
    return table;
  }
}

// Added to a shaking object: moves it about its rest position every frame until the time is up.
internal class iTweenShake : MonoBehaviour
{
  private Vector3 m_RestPosition;
  private Vector3 m_Amount;
  private float m_Time;
  private float m_Elapsed;
  private bool m_Shaking;

  internal void Begin(Vector3 amount, float time)
  {
    // A shake started during another keeps the first rest position.
    if (!m_Shaking)
    {
      m_RestPosition = transform.localPosition;
    }
    m_Amount = amount;
    m_Time = time;
    m_Elapsed = 0f;
    m_Shaking = true;
  }

  private void Update()
  {
    if (!m_Shaking)
    {
      return;
    }
    m_Elapsed += Time.deltaTime;
    if (m_Elapsed >= m_Time)
    {
      transform.localPosition = m_RestPosition;
      m_Shaking = false;
      return;
    }
    float strength = 1f - m_Elapsed / m_Time;
    Vector3 offset = new Vector3(Random.Range(-m_Amount.x, m_Amount.x), Random.Range(-m_Amount.y, m_Amount.y), Random.Range(-m_Amount.z, m_Amount.z));
    transform.localPosition = m_RestPosition + offset * strength;
  }
}
