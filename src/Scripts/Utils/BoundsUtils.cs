using UnityEngine;

public class BoundsUtils
{
    // check obj for bounds (this will call children too)
    public static Bounds GetBounds(GameObject obj)
    {
        // The object's own renderer bounds are used unless their x extent is zero; then the
        // children are combined.
        Bounds bounds = GetRenderBounds(obj);

        // make sure has a bounds.size.x
        if (bounds.extents.x == 0)
        {
            // Starts as a zero-size box at the object's position, so that point is always
            // included.
            bounds = new Bounds(obj.transform.position, Vector3.zero);
            foreach (Transform child in obj.transform)
            {
                Renderer childRender = child.GetComponent<Renderer>();

                if (childRender)
                {
                    bounds.Encapsulate(childRender.bounds);
                }
                else
                {
                    // Children without a renderer are searched recursively.
                    bounds.Encapsulate(GetBounds(child.gameObject));
                }
            }
        }

        return bounds;
    }

    // check object for renderer
    private static Bounds GetRenderBounds(GameObject obj)
    {
        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);

        Renderer render = obj.GetComponent<Renderer>();
        if (render != null)
        {
            return render.bounds;
        }

        return bounds;
    }

    public static Rect BoundsToScreenRect(Bounds bounds, Camera newCamera)
    {
        // A null camera falls back to Camera.main.
        Camera camera = Camera.main;

        if (newCamera != null)
            camera = newCamera;

        // Get the corners of the box and convert them to screen space coordinates.
        Vector3 screenBottomLeft = camera.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
        Vector3 screenTopRight = camera.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));

        // Calculate the screen space rect using these two points.
        var newBounds = new Rect(screenBottomLeft.x, Screen.height - screenBottomLeft.y,
            screenTopRight.x - screenBottomLeft.x, screenBottomLeft.y - screenTopRight.y);
        return newBounds;
    }
}
