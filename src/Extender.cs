using UnityEngine;

/// <summary>
/// Vector3 helpers that return a copy with one axis replaced, e.g. pos.SetY(0).
/// </summary>
public static class Extender
{
    public static Vector3 SetX(this Vector3 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector3 SetY(this Vector3 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector3 SetZ(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }
}
