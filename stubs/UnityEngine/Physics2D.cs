// Stand-in for Unity's 2D physics: dynamic circle bodies move by their velocity in small steps,
// bounce off box colliders with no loss, enter triggers, and Physics2D.Raycast hits boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        RigidbodyType2D _bodyType;
        public Vector2 velocity;

        public RigidbodyType2D bodyType
        {
            get => _bodyType;
            set
            {
                _bodyType = value;
                if (value == RigidbodyType2D.Static) velocity = Vector2.zero;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class LayerMask
    {
        // The project's layer names, as set in Unity's tag manager; the host names its own layers.
        public static readonly string[] Names = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }.Concat(new string[26]).ToArray();

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(n => Array.IndexOf(Names, n)).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
    }

    public static class Physics2D
    {
        const float MaxStep = 5f;
        static HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<T> Live<T>() where T : Collider2D =>
            Host.Objects.Where(o => o.Alive && o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => c.Alive && c.enabled).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D { distance = float.MaxValue };
            Vector2 d = direction.normalized;
            foreach (var box in Live<BoxCollider2D>().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
            {
                // The box size ignores the transform's scale, which Unity applies; circle
                // colliders are never hit, and a miss keeps distance float.MaxValue, where Unity
                // leaves it 0.
                Vector2 min = (Vector2)box.transform.position - box.size / 2, max = (Vector2)box.transform.position + box.size / 2;
                float near = 0, far = distance;
                if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far) && near < hit.distance)
                    hit = new RaycastHit2D { collider = box, point = origin + d * near, distance = near };
            }
            return hit;
        }

        static bool Slab(float origin, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-6f) return origin >= min && origin <= max;
            float t1 = (min - origin) / d, t2 = (max - origin) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        internal static void Step(float dt)
        {
            // No gravity is applied, while Unity pulls dynamic bodies by their gravity scale.
            var boxes = Live<BoxCollider2D>().Where(b => !b.isTrigger).ToList();
            var circles = Live<CircleCollider2D>();
            var triggers = circles.Where(c => c.isTrigger).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (var circle in circles.Where(c => !c.isTrigger))
            {
                var body = circle.GetComponent<Rigidbody2D>();
                // Kinematic bodies never move here, while Unity moves them by their velocity.
                if (body == null || body.bodyType != RigidbodyType2D.Dynamic) continue;
                int steps = (int)Math.Ceiling(body.velocity.magnitude * dt / MaxStep);
                for (int i = 0; i < steps && body.bodyType == RigidbodyType2D.Dynamic && circle.Alive; i++)
                {
                    Vector2 pos = (Vector2)circle.transform.position + body.velocity * (dt / steps);
                    var entered = new List<Collider2D>();
                    foreach (var box in boxes.Where(b => b.gameObject != circle.gameObject && b.Alive))
                    {
                        Vector2 half = box.size / 2, centre = box.transform.position, offset = pos - centre;
                        Vector2 closest = new Vector2(Math.Clamp(offset.x, -half.x, half.x), Math.Clamp(offset.y, -half.y, half.y));
                        Vector2 away = offset - closest;
                        if (away.magnitude >= circle.radius) continue;
                        Vector2 normal;
                        float depth;
                        if (away.magnitude > 0)
                        {
                            normal = away.normalized;
                            depth = circle.radius - away.magnitude;
                        }
                        else if (half.x - Math.Abs(offset.x) < half.y - Math.Abs(offset.y))
                        {
                            normal = new Vector2(Math.Sign(offset.x), 0);
                            depth = half.x - Math.Abs(offset.x) + circle.radius;
                        }
                        else
                        {
                            normal = new Vector2(0, Math.Sign(offset.y));
                            depth = half.y - Math.Abs(offset.y) + circle.radius;
                        }
                        pos += normal * (depth + 0.01f);
                        float along = Vector2.Dot(body.velocity, normal);
                        if (along < 0) body.velocity -= normal * (2 * along);
                        // Only enter messages are sent; Unity also sends Stay and Exit messages,
                        // which never come here.
                        if (touching.Add((circle, box)) && !_contacts.Contains((circle, box))) entered.Add(box);
                    }
                    circle.transform.position = pos;
                    foreach (var box in entered)
                    {
                        Send(circle, box, "OnCollisionEnter2D", new Collision2D { collider = box });
                        Send(box, circle, "OnCollisionEnter2D", new Collision2D { collider = circle });
                    }
                    // Only circle triggers are tested, so a box collider with isTrigger never
                    // fires OnTriggerEnter2D here, unlike Unity.
                    foreach (var trigger in triggers.Where(t => t.Alive && t.gameObject != circle.gameObject))
                        if (((Vector2)trigger.transform.position - pos).magnitude < trigger.radius + circle.radius
                            && touching.Add((circle, trigger)) && !_contacts.Contains((circle, trigger)))
                        {
                            Send(circle, trigger, "OnTriggerEnter2D", trigger);
                            Send(trigger, circle, "OnTriggerEnter2D", circle);
                        }
                }
            }
            _contacts = touching;
        }

        static void Send(Collider2D self, Collider2D other, string message, object arg)
        {
            if (!self.Alive || !other.Alive) return;
            foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                Host.Send(behaviour, message, arg);
        }
    }
}
