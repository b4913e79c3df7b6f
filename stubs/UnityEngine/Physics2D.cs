// Stand-in of Unity's 2D physics: BoxCollider2D and CircleCollider2D shapes taken from their transforms,
// Rigidbody2D velocity and gravity, the Physics2D casts and overlaps, layer masks, and the trigger messages
// OnTriggerEnter2D / OnTriggerExit2D. Bodies only move; solid colliders never push each other apart.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>The layer bits; a prefab's LayerMask field is written as {"mask": bits}.</summary>
#pragma warning disable CS0649 // set by the prefab reader
        [SerializeField] private int mask;
#pragma warning restore CS0649

        /// <summary>Layers are not known beforehand: a new name gets the next free number (8 and up).</summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName))
            {
                names.Add(layerName);
            }
            return names.IndexOf(layerName);
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] private bool isTriggerField;
        [SerializeField] private Vector2 offsetField;

        public bool isTrigger
        {
            get { return isTriggerField; }
            set { isTriggerField = value; }
        }

        public Vector2 offset
        {
            get { return offsetField; }
            set { offsetField = value; }
        }

        /// <summary>The shape in world space; false for a collider with no shape of its own.</summary>
        internal virtual bool GetShape(out Shape shape)
        {
            shape = default(Shape);
            return false;
        }

        internal Vector2 WorldCenter()
        {
            return transform.TransformPoint(offsetField);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 sizeField = Vector2.one;

        public Vector2 size
        {
            get { return sizeField; }
            set { sizeField = value; }
        }

        /// <summary>The size scaled by the world scale, turned with the transform's world rotation.</summary>
        internal override bool GetShape(out Shape shape)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 right = transform.rotation * Vector3.right;
            Vector2 half = new Vector2(Mathf.Abs(sizeField.x * scale.x), Mathf.Abs(sizeField.y * scale.y)) * 0.5f;
            shape = Shape.Box(WorldCenter(), half, new Vector2(right.x, right.y));
            return true;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float radiusField = 0.5f;

        public float radius
        {
            get { return radiusField; }
            set { radiusField = value; }
        }

        /// <summary>The radius scaled by the larger of the world scale's x and y.</summary>
        internal override bool GetShape(out Shape shape)
        {
            Vector3 scale = transform.lossyScale;
            shape = Shape.Circle(WorldCenter(), radiusField * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)));
            return true;
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Static = 2
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] private Vector2 velocityField;
        [SerializeField] private float massField = 1f;
        [SerializeField] private float gravityScaleField = 1f;
        [SerializeField] private RigidbodyType2D bodyTypeField = RigidbodyType2D.Dynamic;

        public Vector2 velocity
        {
            get { return velocityField; }
            set { velocityField = bodyTypeField == RigidbodyType2D.Static ? Vector2.zero : value; }
        }

        /// <summary>The body's angle in degrees: the z of its transform's world rotation.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public float mass
        {
            get { return massField; }
            set { massField = value; }
        }

        public float gravityScale
        {
            get { return gravityScaleField; }
            set { gravityScaleField = value; }
        }

        /// <summary>A Static body stands still: its velocity is dropped.</summary>
        public RigidbodyType2D bodyType
        {
            get { return bodyTypeField; }
            set
            {
                bodyTypeField = value;
                if (value == RigidbodyType2D.Static)
                {
                    velocityField = Vector2.zero;
                }
            }
        }

        /// <summary>One step: gravity adds to a Dynamic body's velocity, then the velocity moves its transform.</summary>
        internal void Step(float dt)
        {
            if (bodyTypeField != RigidbodyType2D.Dynamic)
            {
                return;
            }
            velocityField += Physics2D.gravity * gravityScaleField * dt;
            transform.position += (Vector3)(velocityField * dt);
        }
    }

    public struct RaycastHit2D
    {
        private Collider2D colliderField;
        private float fractionField;

        internal RaycastHit2D(Collider2D collider, float fraction)
        {
            colliderField = collider;
            fractionField = fraction;
        }

        public Collider2D collider
        {
            get { return colliderField; }
        }

        /// <summary>How far along the cast the hit lies, from 0 (at its start) to 1 (at its full distance).</summary>
        public float fraction
        {
            get { return fractionField; }
            set { fractionField = value; }
        }
    }

    public static class Physics2D
    {
        /// <summary>Every layer except "Ignore Raycast" (2): the mask of the queries that take none.</summary>
        private const int DefaultRaycastLayers = ~(1 << 2);

        private static readonly Vector2 defaultGravity = new Vector2(0f, -9.81f);
        private static readonly List<Contact> contacts = new List<Contact>();

        public static Vector2 gravity { get; set; } = defaultGravity;

        /// <summary>A trigger contact between two colliders, as it stood at the last step.</summary>
        private sealed class Contact
        {
            public readonly Collider2D a;
            public readonly Collider2D b;

            public Contact(Collider2D a, Collider2D b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Is(Collider2D x, Collider2D y)
            {
                return ReferenceEquals(a, x) && ReferenceEquals(b, y);
            }
        }

        private struct Hit
        {
            public Collider2D collider;
            public float distance;
        }

        internal static void Reset()
        {
            gravity = defaultGravity;
            contacts.Clear();
        }

        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance)
        {
            return CircleCastNonAlloc(origin, radius, direction, results, distance, DefaultRaycastLayers);
        }

        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            return Fill(Cast(Shape.Circle(origin, radius), direction, distance, layerMask), distance, results);
        }

        /// <summary>The box is turned by angle degrees around its centre.</summary>
        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            float rad = angle * Mathf.Deg2Rad;
            Shape box = Shape.Box(origin, new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y)) * 0.5f, new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)));
            return Fill(Cast(box, direction, distance, layerMask), distance, results);
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance)
        {
            return Fill(Ray(origin, direction, distance, DefaultRaycastLayers), distance, results);
        }

        /// <summary>The nearest hit, or a hit with no collider.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] one = new RaycastHit2D[1];
            Fill(Ray(origin, direction, distance, layerMask), distance, one);
            return one[0];
        }

        /// <summary>Every collider under the point, in scene order.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            List<Collider2D> found = new List<Collider2D>();
            Shape dot = Shape.Circle(point, 0f);
            foreach (Collider2D c in SceneColliders())
            {
                if (InMask(c, DefaultRaycastLayers) && c.GetShape(out Shape s) && Shape.Overlap(s, dot))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        private static bool InMask(Collider2D c, int layerMask)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        /// <summary>A ray: the hits sorted by distance; a collider holding the origin is hit at distance 0.</summary>
        private static List<Hit> Ray(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<Hit> hits = new List<Hit>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in SceneColliders())
            {
                if (InMask(c, layerMask) && c.GetShape(out Shape s) && Shape.RayHit(s, origin, dir, Mathf.Max(distance, 0f), out float t))
                {
                    hits.Add(new Hit { collider = c, distance = t });
                }
            }
            return Sorted(hits);
        }

        /// <summary>A shape swept along the direction: the hits sorted by distance. Distance 0 is an overlap test.</summary>
        private static List<Hit> Cast(Shape shape, Vector2 direction, float distance, int layerMask)
        {
            List<Hit> hits = new List<Hit>();
            Vector2 dir = direction.normalized;
            float reach = dir == Vector2.zero ? 0f : Mathf.Max(distance, 0f);
            foreach (Collider2D c in SceneColliders())
            {
                if (InMask(c, layerMask) && c.GetShape(out Shape s) && Shape.Sweep(shape, dir, reach, s, out float t))
                {
                    hits.Add(new Hit { collider = c, distance = t });
                }
            }
            return Sorted(hits);
        }

        /// <summary>A stable sort: hits at the same distance keep their scene order.</summary>
        private static List<Hit> Sorted(List<Hit> hits)
        {
            List<Hit> sorted = new List<Hit>(hits.Count);
            foreach (Hit h in hits)
            {
                int i = sorted.Count;
                while (i > 0 && sorted[i - 1].distance > h.distance)
                {
                    i--;
                }
                sorted.Insert(i, h);
            }
            return sorted;
        }

        private static int Fill(List<Hit> hits, float distance, RaycastHit2D[] results)
        {
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                float fraction = distance > 0f && !float.IsInfinity(distance) ? hits[i].distance / distance : 0f;
                results[i] = new RaycastHit2D(hits[i].collider, fraction);
            }
            return count;
        }

        /// <summary>The enabled colliders on active objects of the scene, in scene order.</summary>
        private static List<Collider2D> SceneColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in PlayerLoop.AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Collider2D col && !c.destroyed && col.enabled)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        /// <summary>One physics step (the frame's scaled time): bodies move, then trigger contacts are updated.</summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in PlayerLoop.AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Rigidbody2D body && !c.destroyed)
                    {
                        body.Step(dt);
                    }
                }
            }
            UpdateTriggers();
        }

        /// <summary>
        /// Two colliders touch when one is a trigger, one belongs to a Dynamic Rigidbody2D (on its object or a
        /// parent), they do not share a body, and their shapes overlap. New contacts send OnTriggerEnter2D,
        /// lost ones (moved apart, disabled, destroyed, no longer dynamic) OnTriggerExit2D, to both sides.
        /// </summary>
        private static void UpdateTriggers()
        {
            List<Collider2D> colliders = SceneColliders();
            Rigidbody2D[] bodies = new Rigidbody2D[colliders.Count];
            Shape[] shapes = new Shape[colliders.Count];
            bool[] hasShape = new bool[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                bodies[i] = colliders[i].GetComponentInParent<Rigidbody2D>();
                hasShape[i] = colliders[i].GetShape(out shapes[i]);
            }
            List<Contact> now = new List<Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (!hasShape[i] || !hasShape[j] || !(colliders[i].isTrigger || colliders[j].isTrigger))
                    {
                        continue;
                    }
                    if (!IsDynamic(bodies[i]) && !IsDynamic(bodies[j]))
                    {
                        continue;
                    }
                    if (!ReferenceEquals(bodies[i], null) && ReferenceEquals(bodies[i], bodies[j]))
                    {
                        continue;
                    }
                    if (Shape.Overlap(shapes[i], shapes[j]))
                    {
                        now.Add(new Contact(colliders[i], colliders[j]));
                    }
                }
            }
            Contact[] before = contacts.ToArray();
            contacts.Clear();
            contacts.AddRange(now);
            foreach (Contact old in before)
            {
                if (!now.Exists(c => c.Is(old.a, old.b)))
                {
                    Send(old.a, old.b, "OnTriggerExit2D");
                    Send(old.b, old.a, "OnTriggerExit2D");
                }
            }
            foreach (Contact c in now)
            {
                if (Array.Find(before, old => old.Is(c.a, c.b)) == null)
                {
                    Send(c.a, c.b, "OnTriggerEnter2D");
                    Send(c.b, c.a, "OnTriggerEnter2D");
                }
            }
        }

        private static bool IsDynamic(Rigidbody2D body)
        {
            return body && body.bodyType == RigidbodyType2D.Dynamic;
        }

        /// <summary>The message goes to every script on the collider's object, and on its body's object if that is another.</summary>
        private static void Send(Collider2D self, Collider2D other, string message)
        {
            GameObject go = self.gameObject;
            Deliver(go, other, message);
            Rigidbody2D body = go.destroyed ? null : self.GetComponentInParent<Rigidbody2D>();
            if (body && body.gameObject != go)
            {
                Deliver(body.gameObject, other, message);
            }
        }

        private static void Deliver(GameObject go, Collider2D other, string message)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !c.destroyed)
                {
                    PlayerLoop.CallByName(mb, message, other);
                }
            }
        }
    }

    /// <summary>A collider's or a query's shape in world space: a circle, or a box turned by its axes.</summary>
    internal struct Shape
    {
        private const float Epsilon = 1E-05f;

        public bool isCircle;
        public Vector2 center;
        public float radius;
        public Vector2 half;
        public Vector2 axisX;
        public Vector2 axisY;

        public static Shape Circle(Vector2 center, float radius)
        {
            return new Shape { isCircle = true, center = center, radius = radius };
        }

        public static Shape Box(Vector2 center, Vector2 half, Vector2 right)
        {
            Vector2 ax = right.normalized;
            if (ax == Vector2.zero)
            {
                ax = Vector2.right;
            }
            return new Shape { center = center, half = half, axisX = ax, axisY = new Vector2(-ax.y, ax.x) };
        }

        private Shape MovedBy(Vector2 delta)
        {
            Shape s = this;
            s.center += delta;
            return s;
        }

        private static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        /// <summary>Half the shape's width along a unit axis.</summary>
        private float ExtentAlong(Vector2 n)
        {
            return isCircle ? radius : half.x * Mathf.Abs(Dot(axisX, n)) + half.y * Mathf.Abs(Dot(axisY, n));
        }

        private float Inradius()
        {
            return isCircle ? radius : Mathf.Min(half.x, half.y);
        }

        public static bool Overlap(Shape a, Shape b)
        {
            if (a.isCircle && b.isCircle)
            {
                float r = a.radius + b.radius + Epsilon;
                Vector2 d = b.center - a.center;
                return Dot(d, d) <= r * r;
            }
            if (a.isCircle || b.isCircle)
            {
                Shape circle = a.isCircle ? a : b;
                Shape box = a.isCircle ? b : a;
                Vector2 rel = circle.center - box.center;
                float lx = Mathf.Clamp(Dot(rel, box.axisX), -box.half.x, box.half.x);
                float ly = Mathf.Clamp(Dot(rel, box.axisY), -box.half.y, box.half.y);
                Vector2 gap = rel - box.axisX * lx - box.axisY * ly;
                float r = circle.radius + Epsilon;
                return Dot(gap, gap) <= r * r;
            }
            Vector2 between = b.center - a.center;
            foreach (Vector2 n in new[] { a.axisX, a.axisY, b.axisX, b.axisY })
            {
                if (Mathf.Abs(Dot(between, n)) > a.ExtentAlong(n) + b.ExtentAlong(n) + Epsilon)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Where a ray from origin along the unit direction first meets the shape, within maxDistance.</summary>
        public static bool RayHit(Shape s, Vector2 origin, Vector2 dir, float maxDistance, out float t)
        {
            t = 0f;
            Vector2 rel = origin - s.center;
            if (s.isCircle)
            {
                float c = Dot(rel, rel) - s.radius * s.radius;
                if (c <= 0f)
                {
                    return true;
                }
                float b = Dot(rel, dir);
                float disc = b * b - c;
                if (b >= 0f || disc < 0f)
                {
                    return false;
                }
                t = -b - Mathf.Sqrt(disc);
                return t <= maxDistance;
            }
            float tMin = 0f, tMax = maxDistance;
            float[] o = { Dot(rel, s.axisX), Dot(rel, s.axisY) };
            float[] d = { Dot(dir, s.axisX), Dot(dir, s.axisY) };
            float[] h = { s.half.x, s.half.y };
            for (int i = 0; i < 2; i++)
            {
                if (Mathf.Abs(d[i]) < 1E-08f)
                {
                    if (Mathf.Abs(o[i]) > h[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            t = tMin;
            return true;
        }

        /// <summary>
        /// How far the moving shape goes along the unit direction before it first touches the target, within
        /// distance; 0 when they already overlap. Stepped by the shapes' inner radii, then halved down.
        /// </summary>
        public static bool Sweep(Shape moving, Vector2 dir, float distance, Shape target, out float t)
        {
            t = 0f;
            if (Overlap(moving, target))
            {
                return true;
            }
            if (distance <= 0f || float.IsInfinity(distance))
            {
                return false;
            }
            float step = Mathf.Max(moving.Inradius() + target.Inradius(), distance / 1000f);
            float before = 0f;
            while (before < distance)
            {
                float at = Mathf.Min(before + step, distance);
                if (Overlap(moving.MovedBy(dir * at), target))
                {
                    for (int i = 0; i < 30; i++)
                    {
                        float mid = (before + at) * 0.5f;
                        if (Overlap(moving.MovedBy(dir * mid), target))
                        {
                            at = mid;
                        }
                        else
                        {
                            before = mid;
                        }
                    }
                    t = at;
                    return true;
                }
                before = at;
            }
            return false;
        }
    }
}
