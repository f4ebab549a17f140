// Stand-in for TouchKit's TKSwipeRecognizer and TKSwipeDirection (the plug-in can't be had here): a touch that ends within half a second, at least two centimetres from where it began.
using System;
using UnityEngine;

[Flags]
public enum TKSwipeDirection
{
  Left = 1,
  Right = 2,
  Up = 4,
  Down = 8,
  All = Left | Right | Up | Down
}

public class TKSwipeRecognizer : TKGestureRecognizer
{
  private const float MAX_DURATION = 0.5f;
  private const float MIN_DISTANCE_CM = 2f;

  public TKSwipeDirection completedSwipeDirection;

  public event Action<TKSwipeRecognizer> gestureRecognizedEvent;

  protected override void Ended(bool canceled)
  {
    if (canceled || Time.realtimeSinceStartup - m_StartTime > MAX_DURATION)
    {
      return;
    }
    Vector2 delta = m_Location - m_StartLocation;
    if (delta.magnitude < TouchKit.Centimetres(MIN_DISTANCE_CM))
    {
      return;
    }
    if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
    {
      completedSwipeDirection = delta.x < 0f ? TKSwipeDirection.Left : TKSwipeDirection.Right;
    }
    else
    {
      completedSwipeDirection = delta.y < 0f ? TKSwipeDirection.Down : TKSwipeDirection.Up;
    }
    if (gestureRecognizedEvent != null)
    {
      gestureRecognizedEvent(this);
    }
  }
}
