// Stand-in for the Unity engine's 2D physics: bodies moved by forces and drag in fixed steps,
// circle colliders, enter messages when two begin to overlap, and the camera's ray. No bouncing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        private Vector2 force;

        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool isKinematic { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector2 force)
        {
            this.force += force;
        }

        internal void Move(float dt)
        {
            if (!isKinematic)
            {
                // No gravity is added here, unlike Unity, where a body that is not kinematic also
                // speeds up by Physics2D.gravity times its gravityScale every step.
                velocity += force / mass * dt;
                velocity *= 1 / (1 + drag * dt);
                position += velocity * dt;
            }
            force = new Vector2(0, 0);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal virtual float LocalRadius { get { return 0; } }

        /// <summary>
        /// Only this object's own x scale counts here, whereas Unity sizes a circle by its world
        /// (lossy) scale, parents' scale included.
        /// </summary>
        internal float WorldRadius { get { return LocalRadius * transform.localScale.x; } }

        /// <summary>The body on this object or on the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override float LocalRadius { get { return radius; } }
    }

    /// <summary>Collides as the circle around its points.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        internal override float LocalRadius { get { return points.Length == 0 ? 0 : points.Max(p => p.magnitude); } }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
            Rigidbody2D body = other.attachedRigidbody;
            transform = body != null ? body.transform : other.transform;
        }

        public Collider2D collider { get; private set; }
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return transform.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        /// <summary>The colliders under the ray's point; the camera's ray runs along +z.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            // Direction and distance are ignored and each hit carries only its collider, whereas
            // Unity casts along direction up to distance and fills in point, normal and distance,
            // nearest hit first.
            return Colliders().Where(c => ((Vector2)c.transform.position - origin).magnitude <= c.WorldRadius)
                .Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        private static List<Collider2D> Colliders()
        {
            return EngineHost.AllObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<Collider2D>())
                .Where(c => c.enabled && !EngineHost.Dead(c)).ToList();
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in EngineHost.AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Rigidbody2D>()))
            {
                body.Move(dt);
            }
            List<Collider2D> colliders = Colliders();
            List<Rigidbody2D> bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = bodies[i], bodyB = bodies[j];
                    bool dynamic = (bodyA != null && !bodyA.isKinematic) || (bodyB != null && !bodyB.isKinematic);
                    if (!dynamic || (bodyA != null && bodyA == bodyB) || ignored.Contains((a, b))) continue;
                    float reach = a.WorldRadius + b.WorldRadius;
                    if (((Vector2)a.transform.position - (Vector2)b.transform.position).magnitude >= reach) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) Enter(a, b);
                }
            }
            touching = now;
        }

        private static void Enter(Collider2D a, Collider2D b)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach (MonoBehaviour behaviour in a.GetComponents<MonoBehaviour>())
            {
                if (trigger) EngineHost.Send(behaviour, "OnTriggerEnter2D", b);
                else EngineHost.Send(behaviour, "OnCollisionEnter2D", new Collision2D(b));
            }
            foreach (MonoBehaviour behaviour in b.GetComponents<MonoBehaviour>())
            {
                if (trigger) EngineHost.Send(behaviour, "OnTriggerEnter2D", a);
                else EngineHost.Send(behaviour, "OnCollisionEnter2D", new Collision2D(a));
            }
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }
    }
}
