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
        private static readonly string[] s_Names = CreateNames();

        private int m_Mask;

        private static string[] CreateNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[9] = "ground";
            return names;
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // The layer's number, or -1 for a name no layer has.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++)
            {
                if (s_Names[i] != null && s_Names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        // The layer's name, or "" for an unnamed layer.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_Names.Length)
            {
                return "";
            }
            return s_Names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null)
            {
                return mask;
            }
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public struct RaycastHit
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private Collider m_Collider;

        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
            m_Collider = collider;
        }

        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        // As Unity: the transform of the body hit if the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null)
                {
                    return body.transform;
                }
                return m_Collider != null ? m_Collider.transform : null;
            }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);

        // Trigger overlaps found by the last Simulate, to tell when one ends.
        private static List<TriggerPair> s_Overlaps = new List<TriggerPair>();
        private static HashSet<long> s_OverlapKeys = new HashSet<long>();

        public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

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
            foreach (Collider collider in Collider.Live())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy)
                {
                    continue;
                }
                int layer = collider.gameObject.layer;
                if ((layerMask & (1 << layer)) == 0)
                {
                    continue;
                }
                Bounds box = collider.bounds;
                if (box.ContainsStrictly(origin))
                {
                    continue;
                }
                float distance;
                Vector3 normal;
                if (!box.IntersectRay(origin, dir, out distance, out normal))
                {
                    continue;
                }
                if (distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit(origin + dir * distance, normal, distance, collider);
                    found = true;
                }
            }
            return found;
        }

        // One physics step, run by the engine once a frame: moves the bodies, then reports trigger
        // overlaps (OnTriggerEnter when one starts, OnTriggerStay every step, OnTriggerExit once
        // when it ends or a side is gone).
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Rigidbody.Live())
            {
                body.Step(dt, s_Gravity);
            }
            ReportTriggers();
        }

        private static void ReportTriggers()
        {
            List<Collider> colliders = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<Bounds> boxes = new List<Bounds>();
            List<int> withBody = new List<int>();
            foreach (Collider collider in Collider.Live())
            {
                if (collider.enabled && collider.gameObject.activeInHierarchy)
                {
                    Rigidbody body = collider.attachedRigidbody;
                    if (body != null)
                    {
                        withBody.Add(colliders.Count);
                    }
                    colliders.Add(collider);
                    bodies.Add(body);
                    boxes.Add(collider.bounds);
                }
            }

            // Only pairs with a body on at least one side can report, so start from those.
            List<TriggerPair> overlaps = new List<TriggerPair>();
            HashSet<long> keys = new HashSet<long>();
            foreach (int i in withBody)
            {
                Collider a = colliders[i];
                for (int j = 0; j < colliders.Count; j++)
                {
                    if (j == i || (bodies[j] != null && j < i))
                    {
                        // The same collider, or a pair already seen from the other side.
                        continue;
                    }
                    Collider b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    if (bodies[i] == bodies[j])
                    {
                        continue;
                    }
                    if (!boxes[i].Overlaps(boxes[j]))
                    {
                        continue;
                    }
                    if (SameHierarchy(a.transform, b.transform))
                    {
                        continue;
                    }
                    TriggerPair pair = new TriggerPair(a, b);
                    overlaps.Add(pair);
                    keys.Add(pair.Key);
                }
            }

            List<TriggerPair> previous = s_Overlaps;
            HashSet<long> previousKeys = s_OverlapKeys;
            s_Overlaps = overlaps;
            s_OverlapKeys = keys;

            foreach (TriggerPair pair in previous)
            {
                if (!keys.Contains(pair.Key))
                {
                    Send(pair.A, "OnTriggerExit", pair.B);
                    Send(pair.B, "OnTriggerExit", pair.A);
                }
            }
            foreach (TriggerPair pair in overlaps)
            {
                if (!previousKeys.Contains(pair.Key))
                {
                    Send(pair.A, "OnTriggerEnter", pair.B);
                    Send(pair.B, "OnTriggerEnter", pair.A);
                }
                Send(pair.A, "OnTriggerStay", pair.B);
                Send(pair.B, "OnTriggerStay", pair.A);
            }
        }

        private static void Send(Collider to, string message, Collider other)
        {
            if (to == null || to.gameObject == null || !to.gameObject.activeInHierarchy)
            {
                return;
            }
            to.gameObject.SendMessageToAll(message, other);
        }

        // One object is the other or one of its ancestors.
        private static bool SameHierarchy(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t.parent)
            {
                if (t == b)
                {
                    return true;
                }
            }
            for (Transform t = b; t != null; t = t.parent)
            {
                if (t == a)
                {
                    return true;
                }
            }
            return false;
        }

        private struct TriggerPair
        {
            public readonly Collider A;
            public readonly Collider B;
            public readonly long Key;

            public TriggerPair(Collider a, Collider b)
            {
                if (a.Serial > b.Serial)
                {
                    Collider t = a;
                    a = b;
                    b = t;
                }
                A = a;
                B = b;
                Key = ((long)a.Serial << 32) | (uint)b.Serial;
            }
        }
    }

    public class Collider : Component
    {
        private static readonly List<Collider> s_All = new List<Collider>();
        private static int s_NextSerial;

        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal bool m_IsTrigger;
        [NonSerialized] internal readonly int Serial;

        public Collider()
        {
            Serial = ++s_NextSerial;
            s_All.Add(this);
        }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // The world axis-aligned box.
        public Bounds bounds { get { return ComputeBounds(); } }

        // The Rigidbody on this object or the nearest parent that has one.
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // A collider with no shape of its own is a point at its transform's position.
        internal virtual Bounds ComputeBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        // The live colliders attached to an object, in the order they were made.
        internal static List<Collider> Live()
        {
            s_All.RemoveAll(c => c.IsDestroyed);
            List<Collider> live = new List<Collider>(s_All.Count);
            foreach (Collider c in s_All)
            {
                if (!ReferenceEquals(c.gameObject, null))
                {
                    live.Add(c);
                }
            }
            return live;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        // The box moved to the transform's position and scaled by its world scale; the
        // transform's rotation is not applied (the box stays axis-aligned).
        internal override Bounds ComputeBounds()
        {
            Vector3 scale = transform.lossyScale;
            Vector3 center = transform.position + Vector3.Scale(m_Center, scale);
            Vector3 size = Vector3.Scale(m_Size, scale);
            return new Bounds(center, new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = FreezePositionX | FreezePositionY | FreezePositionZ,
        FreezeRotation = FreezeRotationX | FreezeRotationY | FreezeRotationZ,
        FreezeAll = FreezePosition | FreezeRotation
    }

    public class Rigidbody : Component
    {
        private static readonly List<Rigidbody> s_All = new List<Rigidbody>();

        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private RigidbodyConstraints m_Constraints;
        [NonSerialized] private Vector3 m_Velocity;
        // Velocity changes from AddForce waiting for the next step: immediate ones (impulse,
        // velocity change) and per-second ones (force, acceleration).
        [NonSerialized] private Vector3 m_PendingDelta;
        [NonSerialized] private Vector3 m_PendingRate;

        public Rigidbody()
        {
            s_All.Add(this);
        }

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 1e-7f); } }
        public float drag { get { return m_Drag; } set { m_Drag = Math.Max(value, 0f); } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    m_PendingRate += force / m_Mass;
                    break;
                case ForceMode.Acceleration:
                    m_PendingRate += force;
                    break;
                case ForceMode.Impulse:
                    m_PendingDelta += force / m_Mass;
                    break;
                case ForceMode.VelocityChange:
                    m_PendingDelta += force;
                    break;
            }
        }

        internal void Step(float dt, Vector3 gravity)
        {
            Vector3 delta = m_PendingDelta + m_PendingRate * dt;
            m_PendingDelta = Vector3.zero;
            m_PendingRate = Vector3.zero;
            if (m_IsKinematic || !gameObject.activeInHierarchy)
            {
                return;
            }
            Vector3 v = m_Velocity + delta;
            if (m_UseGravity)
            {
                v += gravity * dt;
            }
            if (m_Drag > 0f)
            {
                v *= Math.Max(0f, 1f - m_Drag * dt);
            }
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0)
            {
                v.x = 0f;
            }
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                v.y = 0f;
            }
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                v.z = 0f;
            }
            m_Velocity = v;
            if (v.sqrMagnitude > 0f)
            {
                transform.position = transform.position + v * dt;
            }
        }

        internal static List<Rigidbody> Live()
        {
            s_All.RemoveAll(r => r.IsDestroyed);
            List<Rigidbody> live = new List<Rigidbody>(s_All.Count);
            foreach (Rigidbody r in s_All)
            {
                if (!ReferenceEquals(r.gameObject, null))
                {
                    live.Add(r);
                }
            }
            return live;
        }
    }
}
