// Stand-in for the Unity engine's navigation (UnityEngine.AI): the navigation area is the top of
// the bounds last built through NavMeshBuilder, and an agent drives straight to its destination.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
        public bool hit;
    }

    public struct NavMeshBuildSettings { }

    public enum NavMeshBuildSourceShape { Mesh, Terrain, Box, Sphere, Capsule, ModifierBox }

    public struct NavMeshBuildSource
    {
        public NavMeshBuildSourceShape shape;
        public Vector3 size;
    }

    public class NavMeshData : Object
    {
        internal Bounds bounds;
    }

    public struct NavMeshDataInstance
    {
        internal NavMeshData data;
        public void Remove() => NavMesh.areas.Remove(data);
    }

    public static class NavMeshBuilder
    {
        /// <summary>Builds the walkable area: the top face of the given bounds.</summary>
        public static bool UpdateNavMeshData(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds)
        {
            // Sources and settings are ignored and only the bounds are kept; Unity bakes the mesh
            // from the sources' geometry.
            data.bounds = localBounds;
            return true;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal static readonly List<NavMeshData> areas = new List<NavMeshData>();

        public static NavMeshBuildSettings GetSettingsByID(int agentTypeID) => new NavMeshBuildSettings();

        public static NavMeshDataInstance AddNavMeshData(NavMeshData data)
        {
            areas.Add(data);
            return new NavMeshDataInstance { data = data };
        }

        /// <summary>The nearest point of the area built last, if it lies within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            if (areas.Count == 0) return false;
            var b = areas[areas.Count - 1].bounds;
            var p = new Vector3(Mathf.Clamp(sourcePosition.x, b.min.x, b.max.x), b.max.y, Mathf.Clamp(sourcePosition.z, b.min.z, b.max.z));
            hit.distance = Vector3.Distance(p, sourcePosition);
            if (hit.distance > maxDistance) return false;
            hit.position = p;
            hit.hit = true;
            return true;
        }

        /// <summary>The distance from a point of the area to its nearest edge.</summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit();
            if (areas.Count == 0) return false;
            var b = areas[areas.Count - 1].bounds;
            hit.position = sourcePosition;
            // hit.position stays the source point and the edge is that of the bounds, where Unity
            // gives the point on the nearest edge of the mesh.
            hit.distance = Mathf.Min(Mathf.Min(sourcePosition.x - b.min.x, b.max.x - sourcePosition.x), Mathf.Min(sourcePosition.z - b.min.z, b.max.z - sourcePosition.z));
            hit.hit = true;
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8;
        public float angularSpeed = 120;
        [System.NonSerialized] Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public float remainingDistance
        {
            get
            {
                if (destination == null) return Mathf.Infinity;
                var d = destination.Value - transform.position;
                return new Vector3(d.x, 0, d.z).magnitude;
            }
        }

        public NavMeshPathStatus pathStatus => destination == null ? NavMeshPathStatus.PathInvalid : NavMeshPathStatus.PathComplete;

        /// <summary>Drives toward the destination, facing it, and stops short of it within one step.</summary>
        internal void Move(float dt)
        {
            if (destination == null) return;
            // Acceleration, angular speed, obstacles and the mesh are not used: the agent moves at
            // full speed in a straight line, unlike Unity's agent.
            float step = speed * dt, left = remainingDistance;
            if (left <= step) return;
            var d = destination.Value - transform.position;
            var dir = new Vector3(d.x, 0, d.z) / left;
            transform.position += dir * step;
            transform.rotation = Quaternion.Euler(0, Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg, 0);
        }
    }
}
