using UnityEngine;

/// <summary>
/// 2D counterpart of a NavMesh hit, filled by NavMesh2D from the 3D result.
/// </summary>
public struct NavMeshHit2D
{
    public Vector2 position;
    public Vector2 normal;
    public float distance;
    public int mask;
    public bool hit;
}
