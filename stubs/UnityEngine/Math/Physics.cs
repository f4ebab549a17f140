// Stand-in for UnityEngine's Physics (the engine can't be had here): raycasts against every enabled BoxCollider of the active objects, the layer mask honoured.
using System.Collections.Generic;

namespace UnityEngine
{
  public static class Physics
  {
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
      List<RaycastHit> hits = Cast(ray, maxDistance, layerMask);
      hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
      return hits.Count > 0;
    }

    public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
    {
      return Cast(new Ray(origin, direction), maxDistance, layerMask).ToArray();
    }

    // Every hit within maxDistance, nearest first.
    private static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
    {
      List<RaycastHit> hits = new List<RaycastHit>();
      foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
      {
        if (!box.enabled || !box.gameObject.activeInHierarchy) continue;
        if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
        Vector3 normal;
        float distance = box.IntersectRay(ray, out normal);
        if (distance < 0f || distance > maxDistance) continue;
        RaycastHit hit = new RaycastHit();
        hit.point = ray.GetPoint(distance);
        hit.normal = normal;
        hit.distance = distance;
        hit.collider = box;
        hits.Add(hit);
      }
      hits.Sort((a, b) => a.distance.CompareTo(b.distance));
      return hits;
    }
  }
}
