// A plain stand-in for the Unity engine API: simple 2D physics with circle colliders, only the
// members the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float mass = 1f;
        [NonSerialized] internal Vector2 force;

        public void AddForce(Vector2 f) { force = force + f; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal virtual float Radius => 0f;
        internal Vector2 Center => transform.position;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Radius => radius;
    }

    public class Collision2D
    {
        public Collider2D collider;

        public Transform transform => collider.transform;
    }

    /// <summary>
    /// Carries no friction or bounciness here, unlike Unity's.
    /// </summary>
    public class PhysicsMaterial2D : Object
    {
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            touching.Clear();
            gravity = new Vector2(0f, -9.81f);
        }

        static List<T> InScene<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                // Only the first matching component on each object is taken, so a second collider
                // on one object is never tested, though Unity allows several.
                T c = go.GetComponent<T>();
                if (c != null && go.InPlay && (!(c is Behaviour b) || b.enabled))
                {
                    list.Add(c);
                }
            }
            return list;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return InScene<Collider2D>().FindAll(c => (c.Center - point).magnitude < radius + c.Radius).ToArray();
        }

        // Moves every body by its velocity; then overlapping pairs get their messages, and a moving
        // body that touches a collider without a body is pushed out and bounces off it.
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in InScene<Rigidbody2D>())
            {
                if (!rb.isKinematic)
                {
                    rb.velocity = rb.velocity + (gravity + rb.force / rb.mass) * dt;
                }
                rb.force = Vector2.zero;
                rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);
            }
            List<Collider2D> colliders = InScene<Collider2D>();
            List<Rigidbody2D> bodies = colliders.ConvertAll(c => c.attachedRigidbody);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || ra == rb)
                    {
                        continue;
                    }
                    var pair = (a, b);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if ((b.Center - a.Center).magnitude >= a.Radius + b.Radius)
                    {
                        if (trigger && touching.Contains(pair))
                        {
                            SendBoth(a, b, "OnTriggerExit2D");
                        }
                        continue;
                    }
                    now.Add(pair);
                    bool first = !touching.Contains(pair);
                    if (trigger)
                    {
                        if (first)
                        {
                            SendBoth(a, b, "OnTriggerEnter2D");
                        }
                        SendBoth(a, b, "OnTriggerStay2D");
                        continue;
                    }
                    // Two bodies that overlap are not pushed apart here, as Unity would push them.
                    // Only OnCollisionEnter2D is sent, with no Stay or Exit collision messages.
                    if (rb == null && !ra.isKinematic)
                    {
                        Bounce(a, ra, b);
                    }
                    else if (ra == null && !rb.isKinematic)
                    {
                        Bounce(b, rb, a);
                    }
                    if (first)
                    {
                        Send(a, "OnCollisionEnter2D", new Collision2D { collider = b });
                        Send(b, "OnCollisionEnter2D", new Collision2D { collider = a });
                    }
                }
            }
            touching = now;
        }

        static void Bounce(Collider2D mover, Rigidbody2D body, Collider2D wall)
        {
            Vector2 d = mover.Center - wall.Center;
            float dist = d.magnitude;
            Vector2 n = dist > 0f ? d / dist : new Vector2(0f, 1f);
            body.transform.position = body.transform.position + (Vector3)(n * (mover.Radius + wall.Radius - dist));
            // The speed into the wall is reversed in full, a perfectly elastic bounce, whereas
            // Unity's default material has no bounciness.
            float along = Vector2.Dot(body.velocity, n);
            if (along < 0f)
            {
                body.velocity = body.velocity - n * (2f * along);
            }
        }

        static void SendBoth(Collider2D a, Collider2D b, string message)
        {
            Send(a, message, b);
            Send(b, message, a);
        }

        static void Send(Collider2D to, string message, object arg)
        {
            foreach (Component c in to.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.Alive)
                {
                    Engine.Send(mb, message, arg);
                }
            }
        }
    }
}
