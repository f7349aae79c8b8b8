// Stand-in for the Unity engine (UnityEngine): plain physics. Bodies move by their velocity each
// fixed step and fall where no box collider holds them up; two body colliders that come to touch
// raise OnCollisionEnter on both; a trigger that leaves a collider tagged "Map" raises OnTriggerExit.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Nothing in this stub reads mass, so it has no effect on motion or collisions. In Unity
        /// it changes how forces and collisions move the body.
        /// </summary>
        public float mass = 1;
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// Only the x and z scales are used, so a y scale changes nothing. Unity scales the radius
        /// by the largest absolute value of all three axes. For example, a scale of (1, 3, 2) with
        /// radius 0.5 gives 1 here but 1.5 in Unity.
        /// </summary>
        public float worldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z)); } }
        public override Bounds bounds => new Bounds(transform.position, Vector3.one * worldRadius * 2);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), Vector3.Scale(size, transform.lossyScale));
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            touching.Clear();
            inside.Clear();
        }

        static List<T> Live<T>() where T : Component => Object.FindObjectsOfType(typeof(T)).Cast<T>().ToList();

        internal static void Step(float dt)
        {
            var colliders = Live<Collider>().Where(c => c.enabled).ToList();
            var floors = colliders.OfType<BoxCollider>().Where(c => !c.isTrigger && c.GetComponent<Rigidbody>() == null).ToList();
            foreach (var rb in Live<Rigidbody>().Where(r => !r.isKinematic))
            {
                var p = rb.transform.position;
                // A body counts as held when it is over a floor's x-z footprint and no more than
                // 0.5 below its top. For example, with a floor top at y 1, a body at y 0.6 is held
                // and one at y 0.4 falls.
                bool held = floors.Any(f => Over(f.bounds, p) && p.y >= f.bounds.max.y - 0.5f);
                if (rb.useGravity && !held) rb.velocity += gravity * dt;
                else if (held && rb.velocity.y < 0) rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                rb.transform.position = p + rb.velocity * dt;
            }
            foreach (var agent in Live<NavMeshAgent>().Where(a => a.enabled)) agent.Move(dt);

            var bodies = colliders.OfType<SphereCollider>().Where(c => !c.isTrigger && c.GetComponent<Rigidbody>() != null).ToList();
            var nowTouching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < bodies.Count; i++)
            {
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    SphereCollider a = bodies[i], b = bodies[j];
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    if (Vector3.Distance(pa, pb) >= a.worldRadius + b.worldRadius) continue;
                    nowTouching.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    var point = (pa + pb) * 0.5f;
                    Hit(a, b, point);
                    Hit(b, a, point);
                }
            }
            touching.Clear();
            touching.UnionWith(nowTouching);

            var maps = colliders.Where(c => !c.isTrigger && c.CompareTag("Map")).ToList();
            foreach (var trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (var map in maps)
                {
                    bool isInside = Over(map.bounds, trigger.transform.position);
                    if (isInside) { inside.Add((trigger, map)); continue; }
                    if (inside.Remove((trigger, map))) Engine.SendToObject(trigger.gameObject, "OnTriggerExit", map);
                }
            }
        }

        static bool Over(Bounds b, Vector3 p) => p.x >= b.min.x && p.x <= b.max.x && p.z >= b.min.z && p.z <= b.max.z;

        static void Hit(Collider self, Collider other, Vector3 point)
        {
            if (self.destroyed || other.destroyed) return;
            Engine.SendToObject(self.gameObject, "OnCollisionEnter", new Collision
            {
                gameObject = other.gameObject,
                rigidbody = other.GetComponent<Rigidbody>(),
                contacts = new[] { new ContactPoint { point = point } }
            });
        }
    }
}
