// Stand-in for Unity's scene components that are not physics: NavMeshAgent (kept in namespace
// UnityEngine, as the scripts use it), Animator, Renderer (MeshRenderer, SpriteRenderer,
// TrailRenderer) with visibility against the cameras, Material, Camera, Terrain and TerrainData.
// Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Walks straight to its destination over the ground plane (x and z; height kept); no NavMesh.
    public class NavMeshAgent : Behaviour
    {
        [SerializeField] private float m_Speed = 3.5f;
        [SerializeField] private float m_StoppingDistance;
        [NonSerialized] private Vector3 m_Destination;
        [NonSerialized] private bool m_HasPath;
        [NonSerialized] private bool m_IsStopped;
        [NonSerialized] private Vector3 m_Velocity;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
        public bool isStopped { get { return m_IsStopped; } set { m_IsStopped = value; } }
        public bool hasPath { get { return m_HasPath; } }

        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }

        // Movement per second in the last frame; zero when stopped, arrived or disabled.
        public Vector3 velocity
        {
            get { return isActiveAndEnabled ? m_Velocity : Vector3.zero; }
            set { m_Velocity = value; }
        }

        // Distance left on the ground plane; 0 with no destination.
        public float remainingDistance
        {
            get
            {
                if (!m_HasPath)
                {
                    return 0f;
                }
                Vector3 position = transform.position;
                return new Vector3(m_Destination.x - position.x, 0f, m_Destination.z - position.z).magnitude;
            }
        }

        // As Unity, only an active, enabled agent takes a destination.
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            if (!m_HasPath || m_IsStopped || dt <= 0f)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = new Vector3(m_Destination.x - position.x, 0f, m_Destination.z - position.z);
            float distance = toTarget.magnitude;
            float step = Math.Min(m_Speed * dt, distance - m_StoppingDistance);
            if (step <= 1e-6f)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            Vector3 direction = toTarget / distance;
            transform.position = position + direction * step;
            m_Velocity = direction * (step / dt);
            transform.rotation = Quaternion.LookRotation(direction);
        }

        // A disabled agent forgets its path, as Unity's does.
        private void OnDisable()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }
    }

    // Keeps the animation parameters; there are no clips to play. A trigger stays set until
    // ResetTrigger, since no transition consumes it.
    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        [NonSerialized] private readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        [NonSerialized] private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] private readonly HashSet<string> m_Triggers = new HashSet<string>();

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            m_Triggers.Remove(name);
        }

        public bool IsTriggerSet(string name)
        {
            return m_Triggers.Contains(name);
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(name, out value) && value;
        }

        public void SetInteger(string name, int value)
        {
            m_Integers[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return m_Integers.TryGetValue(name, out value) ? value : 0;
        }
    }

    public class Material : Object
    {
        private Color m_Color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            if (source != null)
            {
                m_Color = source.m_Color;
                name = source.name;
            }
        }

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    // A renderer occupies a unit box scaled by its transform (axis-aligned, rotation not applied).
    public class Renderer : Component
    {
        private static readonly List<Renderer> s_All = new List<Renderer>();

        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal Material m_Material;
        [NonSerialized] internal bool m_OwnsMaterial;
        [NonSerialized] internal bool m_IsVisible;

        public Renderer()
        {
            s_All.Add(this);
        }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // Seen by some enabled camera at the last visibility check.
        public bool isVisible { get { return m_IsVisible; } }

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                m_OwnsMaterial = false;
            }
        }

        // This renderer's own material: a copy of the shared one (or a new white one), made on
        // first use; afterwards it is also the shared material, as in Unity.
        public Material material
        {
            get
            {
                if (!m_OwnsMaterial || m_Material == null)
                {
                    Material instance = new Material(m_Material);
                    instance.name = (m_Material != null ? m_Material.name : "Default-Material") + " (Instance)";
                    m_Material = instance;
                    m_OwnsMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_OwnsMaterial = value != null;
            }
        }

        // Run by the engine once a frame: a renderer is visible while it is enabled, its object is
        // active and its bounds lie in front of an enabled camera, within its view angle and far
        // plane. OnBecameVisible / OnBecameInvisible go to its object when that changes.
        internal static void CheckVisibility()
        {
            s_All.RemoveAll(r => r.IsDestroyed);
            List<Camera> cameras = new List<Camera>();
            foreach (Camera camera in Camera.Live())
            {
                if (camera.isActiveAndEnabled)
                {
                    cameras.Add(camera);
                }
            }

            List<Renderer> changed = new List<Renderer>();
            foreach (Renderer renderer in s_All)
            {
                if (ReferenceEquals(renderer.gameObject, null))
                {
                    continue;
                }
                bool visible = false;
                if (renderer.m_Enabled && renderer.gameObject.activeInHierarchy)
                {
                    Bounds box = renderer.bounds;
                    foreach (Camera camera in cameras)
                    {
                        if (camera.Sees(box))
                        {
                            visible = true;
                            break;
                        }
                    }
                }
                if (visible != renderer.m_IsVisible)
                {
                    renderer.m_IsVisible = visible;
                    changed.Add(renderer);
                }
            }

            foreach (Renderer renderer in changed)
            {
                if (renderer == null || !renderer.gameObject.activeInHierarchy)
                {
                    continue;
                }
                renderer.gameObject.SendMessageToAll(renderer.m_IsVisible ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class TrailRenderer : Renderer
    {
        [SerializeField] private float m_Time = 5f;

        // Seconds a trail point lasts.
        public float time { get { return m_Time; } set { m_Time = value; } }
    }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_All = new List<Camera>();

        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;

        public Camera()
        {
            s_All.Add(this);
        }

        // Vertical view angle in degrees.
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }

        // A landscape phone screen.
        public int pixelWidth { get { return 1920; } }
        public int pixelHeight { get { return 1080; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        // The first enabled camera tagged "MainCamera", else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in Live())
                {
                    if (!camera.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                    if (first == null)
                    {
                        first = camera;
                    }
                }
                return first;
            }
        }

        // The box is within the far plane and in front of the camera, inside a cone through the
        // corners of the view widened by the box's own angular size.
        internal bool Sees(Bounds box)
        {
            Vector3 toCenter = box.center - transform.position;
            float distance = toCenter.magnitude;
            float radius = box.extents.magnitude;
            if (distance <= radius)
            {
                return true;
            }
            if (distance - radius > m_FarClipPlane)
            {
                return false;
            }
            Vector3 forward = transform.forward;
            if (Vector3.Dot(forward, toCenter) <= 0f)
            {
                return false;
            }
            double tanV = Math.Tan(m_FieldOfView * 0.5 * Mathf.Deg2Rad);
            double tanH = tanV * aspect;
            double halfCorner = Math.Atan(Math.Sqrt(tanV * tanV + tanH * tanH)) * Mathf.Rad2Deg;
            double margin = Math.Asin(Math.Min(1.0, radius / distance)) * Mathf.Rad2Deg;
            return Vector3.Angle(forward, toCenter) <= halfCorner + margin;
        }

        internal static List<Camera> Live()
        {
            s_All.RemoveAll(c => c.IsDestroyed);
            List<Camera> live = new List<Camera>(s_All.Count);
            foreach (Camera c in s_All)
            {
                if (!ReferenceEquals(c.gameObject, null))
                {
                    live.Add(c);
                }
            }
            return live;
        }
    }

    public class TerrainData : Object
    {
        private Vector3 m_Size;

        // Width (x), height (y) and length (z) in world units.
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
    }

    public class Terrain : Behaviour
    {
        [SerializeField] private TerrainData m_TerrainData;

        public TerrainData terrainData { get { return m_TerrainData; } set { m_TerrainData = value; } }
    }
}
