// Stand-in for UnityEngine's Camera (the engine can't be had here): nothing is drawn, but the world, viewport and screen conversions do the real perspective and orthographic math from the camera's transform (it looks along its +Z).
using System;

namespace UnityEngine
{
  public class Camera : Behaviour
  {
    public bool orthographic { get; set; }
    public float orthographicSize { get; set; } = 5f;
    public float fieldOfView { get; set; } = 60f;
    public float nearClipPlane { get; set; } = 0.3f;
    public float farClipPlane { get; set; } = 1000f;
    public int cullingMask { get; set; } = -1;
    public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

    // The part of the screen it draws to, in viewport units (0..1).
    public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

    public Rect pixelRect
    {
      get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
    }

    // Width over height of its pixel rect.
    public float aspect
    {
      get
      {
        Rect pixels = pixelRect;
        return pixels.height > 0f ? pixels.width / pixels.height : 1f;
      }
    }

    // The first enabled camera on an active object tagged "MainCamera".
    public static Camera main
    {
      get
      {
        foreach (Camera camera in Object.FindObjectsOfType<Camera>())
        {
          if (camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera")) return camera;
        }
        return null;
      }
    }

    // Half the view's height and width at distance 1 (perspective) or at any distance (orthographic).
    private Vector2 HalfExtents(float distance)
    {
      float halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
      return new Vector2(halfHeight * aspect, halfHeight);
    }

    // Viewport point (x, y in 0..1, z the distance in front of the camera) from a world point.
    public Vector3 WorldToViewportPoint(Vector3 position)
    {
      Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
      Vector2 half = HalfExtents(orthographic ? 1f : local.z);
      return new Vector3(0.5f + local.x / (2f * half.x), 0.5f + local.y / (2f * half.y), local.z);
    }

    public Vector3 ViewportToWorldPoint(Vector3 position)
    {
      Vector2 half = HalfExtents(orthographic ? 1f : position.z);
      Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
      return transform.position + transform.rotation * local;
    }

    public Vector3 ViewportToScreenPoint(Vector3 position)
    {
      Rect pixels = pixelRect;
      return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
    }

    public Vector3 ScreenToViewportPoint(Vector3 position)
    {
      Rect pixels = pixelRect;
      return new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z);
    }

    public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

    public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

    // From the near clip plane, through the point: away from the camera (perspective) or along its forward (orthographic).
    public Ray ViewportPointToRay(Vector3 position)
    {
      Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
      Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
      return new Ray(origin, direction);
    }

    public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
  }
}
