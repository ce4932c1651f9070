// Stand-in for Unity's Standard Assets: CrossPlatformInputManager with its virtual axes
// (UnityStandardAssets.CrossPlatformInput) and RigidbodyFirstPersonController
// (UnityStandardAssets.Characters.FirstPerson), which walks by the "Horizontal"/"Vertical" axes,
// turns by "Mouse X"/"Mouse Y" and keeps to the ground by a ray down.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// Axes that on-screen controls write by name. An axis with no virtual axis registered under
    /// its name reads from UnityEngine.Input.
    /// </summary>
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        /// <summary>
        /// Registers the axis under its name, replacing one registered before under that name.
        /// </summary>
        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            axes[axis.name] = axis;
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            if (name != null)
            {
                axes.Remove(name);
            }
        }

        /// <summary>
        /// The value of the virtual axis registered under the name, else Input.GetAxis(name).
        /// </summary>
        public static float GetAxis(string name)
        {
            VirtualAxis axis;
            if (axes.TryGetValue(name, out axis))
            {
                return axis.GetValue;
            }
            return Input.GetAxis(name);
        }

        public class VirtualAxis
        {
            private float value;

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public string name { get; private set; }

            public float GetValue
            {
                get { return value; }
            }

            public void Update(float value)
            {
                this.value = value;
            }

            /// <summary>
            /// Unregisters this axis (unless another one has since been registered under the name).
            /// </summary>
            public void Remove()
            {
                VirtualAxis registered;
                if (axes.TryGetValue(name, out registered) && registered == this)
                {
                    axes.Remove(name);
                }
            }
        }
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    /// <summary>
    /// A first-person body of the given height whose position is its centre. Each frame it turns
    /// (body yaw by "Mouse X", the child camera's pitch by "Mouse Y"), walks along its flat
    /// forward and right by "Vertical" and "Horizontal", and keeps to the ground: a ray down finds
    /// the nearest solid (non-trigger) collider below, on any layer but Ignore Raycast; when its
    /// feet are within groundCheckDistance of it the body stands on it and is Grounded, otherwise
    /// it falls with gravity. No jump. A Rigidbody on the same object is made kinematic, since
    /// this moves the body itself.
    /// </summary>
    public class RigidbodyFirstPersonController : MonoBehaviour
    {
        private const int IgnoreRaycastLayer = 2;
        private const float MaxFallSpeed = 50f;

        public Camera cam;
        public float forwardSpeed = 8f;
        public float backwardSpeed = 4f;
        public float strafeSpeed = 4f;
        /// <summary>Degrees of turn per unit of the "Mouse X" / "Mouse Y" axes.</summary>
        public float xSensitivity = 2f;
        public float ySensitivity = 2f;
        public float minimumPitch = -90f;
        public float maximumPitch = 90f;
        public float height = 1.6f;
        public float groundCheckDistance = 0.1f;
        public float gravity = 9.81f;

        [NonSerialized]
        private bool grounded;
        [NonSerialized]
        private float verticalSpeed;

        public bool Grounded
        {
            get { return grounded; }
        }

        private void Start()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body != null)
            {
                body.isKinematic = true;
                body.useGravity = false;
            }
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            Look();
            Walk(deltaTime);
            KeepToGround(deltaTime);
        }

        private void Look()
        {
            float yaw = CrossPlatformInputManager.GetAxis("Mouse X") * xSensitivity;
            float pitch = CrossPlatformInputManager.GetAxis("Mouse Y") * ySensitivity;
            if (yaw != 0f)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0f, transform.eulerAngles.y + yaw, 0f));
            }
            if (pitch != 0f && cam != null)
            {
                float current = cam.transform.localEulerAngles.x;
                if (current > 180f)
                {
                    current -= 360f;
                }
                float next = Math.Clamp(current - pitch, minimumPitch, maximumPitch);
                cam.transform.localRotation = Quaternion.Euler(new Vector3(next, 0f, 0f));
            }
        }

        private void Walk(float deltaTime)
        {
            float h = CrossPlatformInputManager.GetAxis("Horizontal");
            float v = CrossPlatformInputManager.GetAxis("Vertical");
            if ((h == 0f && v == 0f) || deltaTime == 0f)
            {
                return;
            }
            float length = MathF.Sqrt(h * h + v * v);
            if (length > 1f)
            {
                h /= length;
                v /= length;
            }
            Vector3 forward = Flat(transform.forward);
            Vector3 right = Flat(transform.right);
            float along = v * (v > 0f ? forwardSpeed : backwardSpeed) * deltaTime;
            float side = h * strafeSpeed * deltaTime;
            Vector3 position = transform.position;
            transform.position = new Vector3(
                position.x + forward.x * along + right.x * side,
                position.y,
                position.z + forward.z * along + right.z * side);
        }

        private void KeepToGround(float deltaTime)
        {
            Vector3 position = transform.position;
            float half = height * 0.5f;
            float fallSpeed = Math.Max(verticalSpeed - gravity * deltaTime, -MaxFallSpeed);
            float drop = fallSpeed < 0f ? -fallSpeed * deltaTime : 0f;
            float reach = groundCheckDistance + drop;
            float groundY;
            float feet = position.y - half;
            if (verticalSpeed <= 0f && FindGround(position, half, reach, out groundY) && feet - groundY <= reach)
            {
                float standing = groundY + half;
                // Left alone when already standing there, so a body at rest does not move.
                if (Math.Abs(standing - position.y) > 1e-4f)
                {
                    transform.position = new Vector3(position.x, standing, position.z);
                }
                verticalSpeed = 0f;
                grounded = true;
                return;
            }
            grounded = false;
            verticalSpeed = fallSpeed;
            if (deltaTime > 0f)
            {
                transform.position = new Vector3(position.x, position.y + verticalSpeed * deltaTime, position.z);
            }
        }

        /// <summary>
        /// The top of the nearest solid collider below the head, down to reach under the feet.
        /// Triggers and this body's own colliders are passed through.
        /// </summary>
        private bool FindGround(Vector3 position, float half, float reach, out float groundY)
        {
            const int layerMask = ~(1 << IgnoreRaycastLayer);
            const float step = 0.001f;
            Vector3 origin = new Vector3(position.x, position.y + half, position.z);
            float remaining = 2f * half + reach;
            for (int i = 0; i < 16 && remaining > 0f; i++)
            {
                RaycastHit hit;
                if (!Physics.Raycast(origin, Vector3.down, out hit, remaining, layerMask))
                {
                    break;
                }
                Collider hitCollider = hit.collider;
                if (!hitCollider.isTrigger && !IsOwn(hitCollider))
                {
                    groundY = hit.point.y;
                    return true;
                }
                // Go on from just inside the collider passed through, which the ray then ignores.
                float below = hit.point.y - step;
                remaining -= origin.y - below;
                origin = new Vector3(origin.x, below, origin.z);
            }
            groundY = 0f;
            return false;
        }

        private bool IsOwn(Collider other)
        {
            for (Transform t = other.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return true;
                }
            }
            return false;
        }

        private static Vector3 Flat(Vector3 direction)
        {
            float length = MathF.Sqrt(direction.x * direction.x + direction.z * direction.z);
            if (length < 1e-6f)
            {
                return new Vector3(0f, 0f, 0f);
            }
            return new Vector3(direction.x / length, 0f, direction.z / length);
        }
    }
}
