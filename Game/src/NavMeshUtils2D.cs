using UnityEngine;

/// <summary>
/// The game's 2D plane (x, y) lies on the navigation plane as (x, 0, y).
/// </summary>
public static class NavMeshUtils2D
{
    public static Vector3 ProjectTo3D(Vector2 v)
    {
        return new Vector3(v.x, 0, v.y);
    }

    public static Vector2 ProjectTo2D(Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }
}
