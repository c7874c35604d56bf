/*
 * Wraps NavMesh queries for 2D positions. Inputs are projected to 3D and each result is projected
 * back into a NavMeshHit2D, with distance, mask and hit copied across. On failure the out value is
 * a default NavMeshHit2D and the method returns false.
 */
using UnityEngine;
using UnityEngine.AI;

public static class NavMesh2D
{
	/// <summary>
	/// Passing -1 as areaMask sets every bit, which selects every area.
	/// </summary>
	public const int AllAreas = -1;
	public static bool Raycast(Vector2 sourcePosition, Vector2 targetPosition, out NavMeshHit2D hit, int areaMask)
    {
		if (NavMesh.Raycast(
            NavMeshUtils2D.ProjectTo3D(sourcePosition),
            NavMeshUtils2D.ProjectTo3D(targetPosition),
            out var n,
            areaMask))
        {
			hit = new NavMeshHit2D
			{
				position = NavMeshUtils2D.ProjectTo2D(n.position),
				normal = NavMeshUtils2D.ProjectTo2D(n.normal),
				distance = n.distance,
				mask = n.mask,
                hit = n.hit
			};

			return true;
		}

		hit = new NavMeshHit2D();
		return false;
	}

	/// <summary>
	/// maxDistance limits how far from sourcePosition the nearest point on the mesh may lie.
	/// </summary>
	public static bool SamplePosition(Vector2 sourcePosition, out NavMeshHit2D hit, float maxDistance, int areaMask)
	{
		if (NavMesh.SamplePosition(NavMeshUtils2D.ProjectTo3D(sourcePosition), out var n, maxDistance, areaMask))
        {
			hit = new NavMeshHit2D
			{
				position = NavMeshUtils2D.ProjectTo2D(n.position),
				normal = NavMeshUtils2D.ProjectTo2D(n.normal),
				distance = n.distance,
				mask = n.mask,
                hit = n.hit
			};

			return true;
		}

		hit = new NavMeshHit2D();
		return false;
	}
}
