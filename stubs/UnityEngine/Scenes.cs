// Stand-in for Unity's SceneManager and NavMesh. Scenes are built by the host (Host.RegisterScene);
// the walkable area of the NavMesh is a rectangle on the x-z plane that the host sets.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>As in Unity, the scene is swapped at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Host.RequestLoad(sceneName); }
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }

    public struct NavMeshHit
    {
        public Vector3 position;
        public Vector3 normal;
        public float distance;
        public int mask;
        public bool hit;
    }

    public static class NavMesh
    {
        /// <summary>The walkable area's corners on the x-z plane, set by the host.</summary>
        public static Vector3 areaMin = new Vector3(-5.5f, 0, -3.5f);
        public static Vector3 areaMax = new Vector3(5.5f, 0, 3.5f);
        private const int Walkable = 1;

        private static bool Inside(Vector3 p) { return p.x >= areaMin.x && p.x <= areaMax.x && p.z >= areaMin.z && p.z <= areaMax.z; }

        /// <summary>True with the point where the line leaves the walkable area; false when it stays in.</summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, mask = Walkable };
            if ((areaMask & Walkable) == 0 || !Inside(sourcePosition))
            {
                hit = new NavMeshHit { position = sourcePosition, hit = true };
                return true;
            }
            if (Inside(targetPosition)) return false;
            Vector3 d = targetPosition - sourcePosition;
            float u = 1;
            Vector3 normal = Vector3.zero;
            if (targetPosition.x > areaMax.x && (areaMax.x - sourcePosition.x) / d.x < u) { u = (areaMax.x - sourcePosition.x) / d.x; normal = new Vector3(-1, 0, 0); }
            if (targetPosition.x < areaMin.x && (areaMin.x - sourcePosition.x) / d.x < u) { u = (areaMin.x - sourcePosition.x) / d.x; normal = new Vector3(1, 0, 0); }
            if (targetPosition.z > areaMax.z && (areaMax.z - sourcePosition.z) / d.z < u) { u = (areaMax.z - sourcePosition.z) / d.z; normal = new Vector3(0, 0, -1); }
            if (targetPosition.z < areaMin.z && (areaMin.z - sourcePosition.z) / d.z < u) { u = (areaMin.z - sourcePosition.z) / d.z; normal = new Vector3(0, 0, 1); }
            Vector3 point = sourcePosition + d * u;
            hit = new NavMeshHit { position = point, normal = normal, distance = Vector3.Distance(sourcePosition, point), mask = Walkable, hit = true };
            return true;
        }

        /// <summary>The nearest walkable point within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            Vector3 nearest = new Vector3(Math.Clamp(sourcePosition.x, areaMin.x, areaMax.x), 0, Math.Clamp(sourcePosition.z, areaMin.z, areaMax.z));
            float distance = Vector3.Distance(sourcePosition, nearest);
            hit = new NavMeshHit();
            if ((areaMask & Walkable) == 0 || distance > maxDistance) return false;
            hit = new NavMeshHit { position = nearest, normal = Vector3.up, distance = distance, mask = Walkable, hit = true };
            return true;
        }
    }
}
