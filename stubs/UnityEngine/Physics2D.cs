// Stand-in for the Unity engine's 2D physics (UnityEngine), written for this project's scripts:
// box colliders in the XY plane, bodies moved by velocity, and the 2D trigger/collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
    // A bare Collider2D is a unit square around its transform; BoxCollider2D sets the size.
    public class Collider2D : Component
    {
        static Collider2D() { Physics.Hook(); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => Physics.Body<Rigidbody2D>(this);
        internal virtual Vector2 boxSize => Vector2.one;
    }

    public class BoxCollider2D : Collider2D
    {
        /// <summary>
        /// As in the 3D stub, the square is always centred on the transform: there is no offset,
        /// which the engine's BoxCollider2D has.
        /// </summary>
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 boxSize => size;
    }

    public class Rigidbody2D : Component
    {
        static Rigidbody2D() { Physics.Hook(); }

        public Vector2 velocity { get; set; }
        public float drag { get; set; }

        /// <summary>
        /// Moves by velocity only, with no gravity. In the engine, a dynamic Rigidbody2D with its
        /// default gravityScale of 1 falls under Physics2D.gravity.
        /// </summary>
        internal void Step(float dt)
        {
            velocity = velocity * (1f / (1f + drag * dt));
            transform.position += (Vector3)(velocity * dt);
        }
    }

    // Passed to OnCollisionEnter2D/Stay2D/Exit2D: describes the other side.
    public class Collision2D
    {
        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;

        public Collision2D(Collider2D other)
        {
            collider = other;
            rigidbody = other != null ? other.attachedRigidbody : null;
        }
    }

    public static class Physics2D
    {
        static readonly Dictionary<(Component, Component), bool> contacts = new Dictionary<(Component, Component), bool>();

        internal static void Clear() { contacts.Clear(); }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                rb.Step(dt);
            }
            var live = new List<(Component c, Component rb, bool trigger, Vector3 min, Vector3 max)>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy)
                {
                    Vector2 s = c.boxSize;
                    Physics.Bounds(c.transform, new Vector3(s.x, s.y, 0f), out Vector3 min, out Vector3 max);
                    live.Add((c, c.attachedRigidbody, c.isTrigger, min, max));
                }
            }
            List<(Component, Component, bool)> now = Physics.Pairs(live, false);
            Physics.Track(contacts, now, "2D", o => new Collision2D((Collider2D)o));
        }
    }
}
