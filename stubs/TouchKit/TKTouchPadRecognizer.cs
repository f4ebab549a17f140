// Stand-in for TouchKit's TKTouchPadRecognizer (the plug-in can't be had here): a touch that begins in its rect is followed; recognized when it begins and whenever it moves, complete when it ends.
using System;
using UnityEngine;

public class TKTouchPadRecognizer : TKGestureRecognizer
{
  private TKRect m_Rect;

  public event Action<TKTouchPadRecognizer> gestureRecognizedEvent;
  public event Action<TKTouchPadRecognizer> gestureCompleteEvent;

  public TKTouchPadRecognizer(TKRect rect)
  {
    m_Rect = rect;
  }

  protected override bool Accepts(Vector2 screenPosition)
  {
    return m_Rect.Contains(screenPosition);
  }

  protected override void Began()
  {
    Recognized();
  }

  protected override void Moved()
  {
    Recognized();
  }

  protected override void Ended(bool canceled)
  {
    if (gestureCompleteEvent != null)
    {
      gestureCompleteEvent(this);
    }
  }

  private void Recognized()
  {
    if (gestureRecognizedEvent != null)
    {
      gestureRecognizedEvent(this);
    }
  }
}
