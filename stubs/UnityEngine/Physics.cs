// Stand-in for the game engine's 2D physics (not the engine): axis-aligned boxes, rotation ignored,
// gravity, a moving solid box pushed out of static solid boxes, trigger messages and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// Gives a zero-size box at the transform position for any collider but the box one, unlike
        /// Unity, where bounds follow the collider's shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(s, offset);
                return new Bounds(new Vector3(center.x, center.y, 0), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform { get { return collider ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
    }

    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Shadows", "TopShadows" };

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
        }
    }

    public static class Physics2D
    {
        public const float Gravity = 9.81f;
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        private static List<Collider2D> Colliders()
        {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>()
                .Where(c => c.enabled).ToList();
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        internal static void Reset() { contacts = new HashSet<(Collider2D, Collider2D)>(); }

        /// <summary>Moves the bodies, pushes solid boxes out of static ones, then sends trigger enter and exit.</summary>
        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Colliders();
            // Only colliders without a rigidbody act as walls, so two moving bodies pass through
            // each other and no collision messages are sent, unlike Unity.
            var solids = colliders.Where(c => !c.isTrigger && c.attachedRigidbody is null).ToList();
            foreach (Rigidbody2D body in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>())
            {
                Vector2 v = body.velocity;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                else v.y -= Gravity * body.gravityScale * dt;
                body.transform.position = body.transform.position + (Vector3)(v * dt);
                foreach (Collider2D own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                    foreach (Collider2D wall in solids)
                    {
                        Bounds a = own.bounds, b = wall.bounds;
                        if (!Overlap(a, b)) continue;
                        float left = a.max.x - b.min.x, right = b.max.x - a.min.x, down = a.max.y - b.min.y, up = b.max.y - a.min.y;
                        float push = Math.Min(Math.Min(left, right), Math.Min(down, up));
                        Vector3 shift = push == up ? new Vector3(0, up) : push == down ? new Vector3(0, -down)
                            : push == left ? new Vector3(-left, 0) : new Vector3(right, 0);
                        body.transform.position = body.transform.position + shift;
                        if (shift.y > 0 && v.y < 0 || shift.y < 0 && v.y > 0) v.y = 0;
                        if (shift.x > 0 && v.x < 0 || shift.x < 0 && v.x > 0) v.x = 0;
                    }
                body.velocity = v;
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders.Where(c => c.attachedRigidbody != null))
                foreach (Collider2D b in colliders)
                {
                    if (a == b || !(a.isTrigger || b.isTrigger) || a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (b.attachedRigidbody != null && a.GetHashCode() > b.GetHashCode()) continue;
                    if (Overlap(a.bounds, b.bounds)) now.Add((a, b));
                }
            // Only enter and exit are sent; Unity also sends OnTriggerStay2D each step while a
            // pair overlaps.
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList()) Notify(pair, "OnTriggerEnter2D");
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList()) Notify(pair, "OnTriggerExit2D");
            contacts = now;
        }

        private static void Notify((Collider2D a, Collider2D b) pair, string message)
        {
            Deliver(pair.a, pair.b, message);
            Deliver(pair.b, pair.a, message);
        }

        private static void Deliver(Collider2D self, Collider2D other, string message)
        {
            if (!self || !other) return;
            Engine.SendMessage(self.gameObject, message, other);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendMessage(body.gameObject, message, other);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, Mathf.Infinity, ~(1 << 2));
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // The direction is not normalized, where Unity normalizes it, so distance is in
            // multiples of its length. For example, (0,-2) toward a box 4 units below reports
            // distance 2, though the point is right.
            var best = new RaycastHit2D { distance = distance };
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                Bounds b = c.bounds;
                float enter = 0f, exit = float.PositiveInfinity;
                if (!Slab(origin.x, direction.x, b.min.x, b.max.x, ref enter, ref exit)
                    || !Slab(origin.y, direction.y, b.min.y, b.max.y, ref enter, ref exit)) continue;
                if (enter <= exit && enter <= best.distance)
                    best = new RaycastHit2D { collider = c, distance = enter, point = origin + direction * enter };
            }
            return best;
        }

        private static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return true;
        }
    }
}
