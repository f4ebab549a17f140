// Stand-in for the ScreenPlacementExtension script (outside code the game calls): puts a transform at an edge or corner of a camera's screen, plus an offset.
using UnityEngine;

public enum ScreenPosition
{
  UpperLeft,
  UpperMiddle,
  UpperRight,
  Left,
  MiddleLeft,
  MiddleRight,
  Right,
  LowerLeft,
  LowerMiddle,
  LowerRight
}

public static class ScreenPlacementExtension
{
  // Places the transform at the screen position, at its own depth before the camera: pixelOffset is in pixels
  // and points inwards from the edges it names (along an axis where it is in the middle, +x is right and +y up);
  // unitOffset is added in world units.
  public static void ScreenPlacement(this Transform transform, ScreenPosition position, Vector2 pixelOffset, Vector2 unitOffset, Camera camera)
  {
    Vector3 anchor = ScreenPoint(transform, position, pixelOffset, camera);
    Vector3 world = camera.ScreenToWorldPoint(anchor);
    transform.position = new Vector3(world.x + unitOffset.x, world.y + unitOffset.y, transform.position.z);
  }

  // As above, under a parent: the pixel offset is turned into world units with the given size of one pixel;
  // pixelUnitOffset (the caller's pixel offset already in units) is part of pixelOffset, so not added again.
  public static void ScreenPlacement(this Transform transform, GameObject parent, ScreenPosition position, Vector2 pixelUnitOffset, Vector2 pixelOffset, Vector2 unitOffset, Vector2 singlePixelSize, Camera camera)
  {
    Vector3 anchor = camera.ScreenToWorldPoint(ScreenPoint(transform, position, Vector2.zero, camera));
    Vector2 inwards = Inwards(position, pixelOffset);
    anchor.x += inwards.x * Mathf.Abs(singlePixelSize.x) + unitOffset.x;
    anchor.y += inwards.y * Mathf.Abs(singlePixelSize.y) + unitOffset.y;
    transform.position = new Vector3(anchor.x, anchor.y, transform.position.z);
  }

  // The screen point (pixels, with the transform's depth as z) for the position and pixel offset.
  private static Vector3 ScreenPoint(Transform transform, ScreenPosition position, Vector2 pixelOffset, Camera camera)
  {
    float x = 0.5f;
    float y = 0.5f;
    switch (position)
    {
      case ScreenPosition.UpperLeft:
      case ScreenPosition.Left:
      case ScreenPosition.MiddleLeft:
      case ScreenPosition.LowerLeft:
        x = 0f;
        break;
      case ScreenPosition.UpperRight:
      case ScreenPosition.Right:
      case ScreenPosition.MiddleRight:
      case ScreenPosition.LowerRight:
        x = 1f;
        break;
    }
    switch (position)
    {
      case ScreenPosition.UpperLeft:
      case ScreenPosition.UpperMiddle:
      case ScreenPosition.UpperRight:
        y = 1f;
        break;
      case ScreenPosition.LowerLeft:
      case ScreenPosition.LowerMiddle:
      case ScreenPosition.LowerRight:
        y = 0f;
        break;
    }
    Vector2 inwards = Inwards(position, pixelOffset);
    float depth = camera.transform.InverseTransformPoint(transform.position).z;
    return new Vector3(x * Screen.width + inwards.x, y * Screen.height + inwards.y, depth);
  }

  // The offset turned to point into the screen from the edges the position names.
  private static Vector2 Inwards(ScreenPosition position, Vector2 offset)
  {
    switch (position)
    {
      case ScreenPosition.UpperRight:
      case ScreenPosition.Right:
      case ScreenPosition.MiddleRight:
      case ScreenPosition.LowerRight:
        offset.x = -offset.x;
        break;
    }
    switch (position)
    {
      case ScreenPosition.UpperLeft:
      case ScreenPosition.UpperMiddle:
      case ScreenPosition.UpperRight:
        offset.y = -offset.y;
        break;
    }
    return offset;
  }
}
