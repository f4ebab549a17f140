// Stand-in for TouchKit's TKRect (the plug-in can't be had here): a rectangle in design-time units, measured on the screen from the lower left.
using UnityEngine;

public struct TKRect
{
  public float x;
  public float y;
  public float width;
  public float height;

  public TKRect(float x, float y, float width, float height)
  {
    this.x = x;
    this.y = y;
    this.width = width;
    this.height = height;
  }

  // Whether a point in screen pixels lies inside, with the rect scaled from design-time units to the screen.
  internal bool Contains(Vector2 screenPoint)
  {
    Vector2 scale = TouchKit.ScreenScale;
    float left = x * scale.x;
    float bottom = y * scale.y;
    return screenPoint.x >= left && screenPoint.x <= left + width * scale.x && screenPoint.y >= bottom && screenPoint.y <= bottom + height * scale.y;
  }
}
