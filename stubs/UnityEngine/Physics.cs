// Stand-in for Unity's physics: LayerMask, Physics (Raycast against axis-aligned collider boxes,
// Rigidbody gravity and velocity, trigger overlaps), RaycastHit, Collider, BoxCollider, Rigidbody.
// No solver: bodies do not collide, they only move by their velocity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layer names, plus the project's own.
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, null, "ground" };

        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int value) => new LayerMask { m_Mask = value };

        // The layer's number, or -1 for a name no layer has.
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(s_Names, layerName);
    }

    public struct RaycastHit
    {
        internal RaycastHit(Vector3 point, Collider collider) { this.point = point; this.collider = collider; }

        public Vector3 point { get; }
        public Collider collider { get; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static readonly Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);

        // Trigger overlaps found by the last Simulate, to tell when one ends.
        static List<(Collider A, Collider B, long Key)> s_Overlaps = new List<(Collider A, Collider B, long Key)>();

        // The nearest collider along the ray within maxDistance whose layer is in the mask. Every
        // enabled collider of an active object counts, triggers too; one that holds the origin
        // does not (a ray is not hit by what it starts inside).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero || maxDistance < 0f || float.IsNaN(maxDistance))
            {
                return false;
            }
            bool found = false;
            float nearest = float.PositiveInfinity;
            foreach (Collider collider in GameObject.AllComponents<Collider>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds box = collider.bounds;
                if (!box.ContainsStrictly(origin) && box.IntersectRay(origin, dir, out float distance) && distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit(origin + dir * distance, collider);
                    found = true;
                }
            }
            return found;
        }

        // One physics step, run by the engine once a frame: moves the bodies, then reports trigger
        // overlaps (OnTriggerStay every step, OnTriggerExit once when one ends or a side is gone).
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in GameObject.AllComponents<Rigidbody>())
            {
                body.Step(dt, s_Gravity);
            }
            List<Collider> colliders = GameObject.AllComponents<Collider>().FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
            List<Rigidbody> bodies = colliders.ConvertAll(c => c.attachedRigidbody);
            List<Bounds> boxes = colliders.ConvertAll(c => c.bounds);
            var overlaps = new List<(Collider A, Collider B, long Key)>();
            var keys = new HashSet<long>();
            // Only pairs with a body on at least one side can report.
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = 0; bodies[i] != null && j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Skipped: the same collider, a pair already seen from the other side, no
                    // trigger, one body, no overlap, or one object inside the other.
                    if (j == i || (bodies[j] != null && j < i) || (!a.isTrigger && !b.isTrigger) || bodies[i] == bodies[j]
                        || !boxes[i].Overlaps(boxes[j]) || Under(a.transform, b.transform) || Under(b.transform, a.transform))
                    {
                        continue;
                    }
                    if (a.Serial > b.Serial)
                    {
                        (a, b) = (b, a);
                    }
                    long key = ((long)a.Serial << 32) | (uint)b.Serial;
                    overlaps.Add((a, b, key));
                    keys.Add(key);
                }
            }
            var previous = s_Overlaps;
            s_Overlaps = overlaps;
            foreach (var pair in previous)
            {
                if (!keys.Contains(pair.Key))
                {
                    Send(pair.A, "OnTriggerExit", pair.B);
                    Send(pair.B, "OnTriggerExit", pair.A);
                }
            }
            foreach (var pair in overlaps)
            {
                Send(pair.A, "OnTriggerStay", pair.B);
                Send(pair.B, "OnTriggerStay", pair.A);
            }
        }

        static void Send(Collider to, string message, Collider other)
        {
            if (to != null && to.gameObject != null && to.gameObject.activeInHierarchy)
            {
                to.gameObject.SendMessageToAll(message, other);
            }
        }

        // a is b or one of b's descendants.
        static bool Under(Transform a, Transform b) => a != null && (a == b || Under(a.parent, b));
    }

    public class Collider : Component
    {
        static int s_NextSerial;

        internal readonly int Serial = ++s_NextSerial;

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The world axis-aligned box.
        public Bounds bounds => ComputeBounds();

        // The Rigidbody on this object or the nearest parent that has one.
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // A collider with no shape of its own is a point at its transform's position.
        internal virtual Bounds ComputeBounds() => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // The box moved to the transform's position and scaled by its world scale; the
        // transform's rotation is not applied (the box stays axis-aligned).
        internal override Bounds ComputeBounds()
        {
            Vector3 scale = transform.lossyScale, s = Vector3.Scale(size, scale);
            return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [field: NonSerialized] public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        internal void Step(float dt, Vector3 gravity)
        {
            if (isKinematic || !gameObject.activeInHierarchy)
            {
                return;
            }
            Vector3 v = useGravity ? velocity + gravity * dt : velocity;
            v.x = (constraints & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x;
            v.y = (constraints & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y;
            v.z = (constraints & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z;
            velocity = v;
            if (v.sqrMagnitude > 0f)
            {
                transform.position = transform.position + v * dt;
            }
        }
    }
}
