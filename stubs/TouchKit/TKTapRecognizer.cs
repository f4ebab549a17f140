// Stand-in for TouchKit's TKTapRecognizer (the plug-in can't be had here): a touch that ends within half a second, having moved less than half a centimetre.
using System;
using UnityEngine;

public class TKTapRecognizer : TKGestureRecognizer
{
  private const float MAX_DURATION = 0.5f;
  private const float MAX_MOVEMENT_CM = 0.5f;

  public event Action<TKTapRecognizer> gestureRecognizedEvent;

  protected override void Ended(bool canceled)
  {
    if (canceled || Time.realtimeSinceStartup - m_StartTime > MAX_DURATION)
    {
      return;
    }
    if ((m_Location - m_StartLocation).magnitude > TouchKit.Centimetres(MAX_MOVEMENT_CM))
    {
      return;
    }
    if (gestureRecognizedEvent != null)
    {
      gestureRecognizedEvent(this);
    }
  }
}
