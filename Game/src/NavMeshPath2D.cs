/*
 * Holds a path as 2D corner points together with the navigation status of the path.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshPath2D
{
    public Vector2[] corners;
    public NavMeshPathStatus status;
}
