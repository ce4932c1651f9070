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
        [NonSerialized] Vector3 m_Destination, m_Velocity;
        [NonSerialized] bool m_HasPath;

        public float speed { get; set; } = 3.5f;

        // Movement per second in the last frame; zero when stopped, arrived or disabled.
        public Vector3 velocity => isActiveAndEnabled ? m_Velocity : Vector3.zero;

        // As Unity, only an active, enabled agent takes a destination.
        public bool SetDestination(Vector3 target)
        {
            if (isActiveAndEnabled)
            {
                m_Destination = target;
                m_HasPath = true;
            }
            return isActiveAndEnabled;
        }

        void Update()
        {
            float dt = Time.deltaTime;
            m_Velocity = Vector3.zero;
            Vector3 position = transform.position;
            Vector3 toTarget = new Vector3(m_Destination.x - position.x, 0f, m_Destination.z - position.z);
            float distance = toTarget.magnitude, step = Math.Min(speed * dt, distance);
            if (!m_HasPath || dt <= 0f || step <= 1e-6f)
            {
                return;
            }
            Vector3 direction = toTarget / distance;
            transform.position = position + direction * step;
            m_Velocity = direction * (step / dt);
            transform.rotation = Quaternion.LookRotation(direction);
        }

        // A disabled agent forgets its path, as Unity's does.
        void OnDisable()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }
    }

    // Keeps the animation parameters; there are no clips to play. A trigger stays set, since no
    // transition consumes it.
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        // A trigger is a bool parameter that stays set until the state machine consumes it.
        public void SetTrigger(string name) => m_Bools[name] = true;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetBool(string name, bool value) => m_Bools[name] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool value) && value;
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    // A renderer occupies a unit box scaled by its transform (axis-aligned, rotation not applied).
    public class Renderer : Component
    {
        Material m_Material;
        [NonSerialized] bool m_OwnsMaterial, m_IsVisible;

        public bool enabled { get; set; } = true;

        public bool isVisible => m_IsVisible;

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)));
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
                    Material shared = m_Material;
                    m_Material = new Material { name = (shared != null ? shared.name : "Default-Material") + " (Instance)" };
                    m_Material.color = shared != null ? shared.color : Color.white;
                    m_OwnsMaterial = true;
                }
                return m_Material;
            }
        }

        // Run by the engine once a frame: a renderer is visible while it is enabled, its object is
        // active and its bounds lie in front of an enabled camera, within its view angle and far
        // plane. OnBecameInvisible goes to its object when it stops being visible.
        internal static void CheckVisibility()
        {
            List<Camera> cameras = GameObject.AllComponents<Camera>().FindAll(c => c.isActiveAndEnabled);
            List<Renderer> hidden = new List<Renderer>();
            foreach (Renderer renderer in GameObject.AllComponents<Renderer>())
            {
                bool visible = renderer.enabled && renderer.gameObject.activeInHierarchy && cameras.Exists(c => c.Sees(renderer.bounds));
                if (renderer.m_IsVisible && !visible)
                {
                    hidden.Add(renderer);
                }
                renderer.m_IsVisible = visible;
            }
            foreach (Renderer renderer in hidden)
            {
                if (renderer != null && renderer.gameObject.activeInHierarchy)
                {
                    renderer.gameObject.SendMessageToAll("OnBecameInvisible", null);
                }
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        // A landscape phone screen, 1920 x 1080.
        public int pixelHeight => 1080;

        // The box is within the far plane (1000) and in front of the camera, inside a cone through
        // the corners of the view (60 degrees high) widened by the box's own angular size.
        internal bool Sees(Bounds box)
        {
            Vector3 toCenter = box.center - transform.position, forward = transform.forward;
            float distance = toCenter.magnitude, radius = box.extents.magnitude;
            if (distance <= radius)
            {
                return true;
            }
            if (distance - radius > 1000f || Vector3.Dot(forward, toCenter) <= 0f)
            {
                return false;
            }
            double tanV = Math.Tan(60f * 0.5 * Mathf.Deg2Rad), tanH = tanV * (1920f / 1080);
            double halfCorner = Math.Atan(Math.Sqrt(tanV * tanV + tanH * tanH)) * Mathf.Rad2Deg;
            double margin = Math.Asin(Math.Min(1.0, radius / distance)) * Mathf.Rad2Deg;
            return Vector3.Angle(forward, toCenter) <= halfCorner + margin;
        }
    }

    public class TerrainData : Object
    {
        // Width (x), height (y) and length (z) in world units.
        public Vector3 size { get; set; }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }
}
