/*
 * Static angle helpers: degree and radian conversion, points on a circle, direction angles between
 * points, a hand-built Euler-to-quaternion conversion, and placing a child on a circle around its
 * parent. CirclePoint writes into one shared static vector and returns it by value, so it
 * allocates nothing.
 */
using UnityEngine;
using System;

public class AngleUtils
{
    // for avoiding memory allocation
    private static Vector2 s_Point = new Vector2();

    // calculate the angle to target obj
    public static float GetAngleZ(Transform source, Transform target)
    {
        // The target is taken into the source's local space, so the result follows the source's
        // facing; Atan2(x, z) measures from local forward toward local +x, so a target straight
        // ahead gives 0 and one directly to +x gives 90.
        Vector3 relative = source.InverseTransformPoint(target.position);
        float angle = Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;

        return angle;
    }

    public static float DegreesToRadians(float degrees)
    {
        return degrees * Mathf.Deg2Rad;
    }

    public static float RadiansToDegrees(float radians)
    {
        return radians * Mathf.Rad2Deg;
    }

    public static Vector2 CirclePoint(float angle, float radius)
    {
        // angle is in radians; angle 0 with radius 2 gives (2, 0), and pi/2 gives about (0, 2).
        s_Point.x = radius * Mathf.Cos(angle);
        s_Point.y = radius * Mathf.Sin(angle);

        return s_Point;
    }

    public static float AngleBetweenPoints(Vector2 point1, Vector2 point2)
    {
        float deltaX = point2.x - point1.x;
        float deltaY = point2.y - point1.y;

        // Returns degrees in -180..180, measured from +x toward +y; (0,0) to (0,1) gives 90.
        return Mathf.Atan2(deltaY, deltaX) * 180 / Mathf.PI;
    }

    public static float AngleBetweenPoints(float deltaX, float deltaY)
    {
        return Mathf.Atan2(deltaY, deltaX) * 180 / Mathf.PI;
    }

    public static Quaternion ToQuaternion(Vector3 v)
    {
        // Components are reordered: y is passed as yaw, x as pitch and z as roll.
        return ToQuaternion(v.y, v.x, v.z);
    }

    public static Quaternion ToQuaternion(float yaw, float pitch, float roll)
    {
        yaw *= Mathf.Deg2Rad;
        pitch *= Mathf.Deg2Rad;
        roll *= Mathf.Deg2Rad;
        float rollOver2 = roll * 0.5f;
        float sinRollOver2 = (float)Math.Sin((double)rollOver2);
        float cosRollOver2 = (float)Math.Cos((double)rollOver2);
        float pitchOver2 = pitch * 0.5f;
        float sinPitchOver2 = (float)Math.Sin((double)pitchOver2);
        float cosPitchOver2 = (float)Math.Cos((double)pitchOver2);
        float yawOver2 = yaw * 0.5f;
        float sinYawOver2 = (float)Math.Sin((double)yawOver2);
        float cosYawOver2 = (float)Math.Cos((double)yawOver2);
        Quaternion q;
        // Combines the half-angle sines and cosines of all three angles; all zero gives the
        // identity (w 1, x y z 0).
        q.w = cosYawOver2 * cosPitchOver2 * cosRollOver2 + sinYawOver2 * sinPitchOver2 * sinRollOver2;
        q.x = cosYawOver2 * sinPitchOver2 * cosRollOver2 + sinYawOver2 * cosPitchOver2 * sinRollOver2;
        q.y = sinYawOver2 * cosPitchOver2 * cosRollOver2 - cosYawOver2 * sinPitchOver2 * sinRollOver2;
        q.z = cosYawOver2 * cosPitchOver2 * sinRollOver2 - sinYawOver2 * sinPitchOver2 * cosRollOver2;

        return q;
    }

    public static void AddRotatorChild(GameObject parent, GameObject child, float angle, float parentRadius)
    {
        // set parent
        child.transform.parent = parent.transform;
        // Resetting the local position first makes the offsets below absolute rather than added to
        // the child's old place.
        child.transform.localPosition = Vector3.zero;

        // set position around parent
        Vector2 position = CirclePoint(angle, parentRadius);
        // The circle's x goes along local -z and its y along +y, so the child sits in the parent's
        // local YZ plane; angle 0 with radius 1 puts it at local (0, 0, -1).
        child.transform.localPosition += Vector3.back * position.x;
        child.transform.localPosition += Vector3.up * position.y;
    }
}
