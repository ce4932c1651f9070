// Stand-in for Unity's Standard Assets: CrossPlatformInputManager and RigidbodyFirstPersonController.
using System;
using System.Collections.Generic;
using UnityEngine;
using static UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager;

namespace UnityStandardAssets.CrossPlatformInput
{
    // Axes that on-screen controls write by name; other names read Input.GetAxis.
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> axes = new();

        public static void RegisterVirtualAxis(VirtualAxis axis) => axes[axis.name] = axis;

        public static float GetAxis(string name) => axes.TryGetValue(name, out VirtualAxis axis) ? axis.value : Input.GetAxis(name);

        public class VirtualAxis
        {
            internal readonly string name;
            internal float value;

            public VirtualAxis(string name) => this.name = name;

            public void Update(float value) => this.value = value;

            // Unregisters this axis, unless another has since been registered under its name.
            public void Remove()
            {
                if (axes.TryGetValue(name, out VirtualAxis registered) && registered == this)
                {
                    axes.Remove(name);
                }
            }
        }
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    // A body 1.6 high centred on its position; no jump. It moves itself, so its Rigidbody is made kinematic.
    public class RigidbodyFirstPersonController : MonoBehaviour
    {
        private const float ForwardSpeed = 8f, BackwardSpeed = 4f, StrafeSpeed = 4f, Sensitivity = 2f, MaxPitch = 90f;
        private const float Half = 0.8f, GroundCheck = 0.1f, Gravity = 9.81f, MaxFallSpeed = 50f;

        public Camera cam;
        [NonSerialized] private float verticalSpeed;

        [field: NonSerialized] public bool Grounded { get; private set; }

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
            float dt = Time.deltaTime, yaw = GetAxis("Mouse X") * Sensitivity, pitch = GetAxis("Mouse Y") * Sensitivity;
            if (yaw != 0f)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0f, transform.eulerAngles.y + yaw, 0f));
            }
            if (pitch != 0f && cam != null)
            {
                float x = cam.transform.localEulerAngles.x;
                x = Math.Clamp((x > 180f ? x - 360f : x) - pitch, -MaxPitch, MaxPitch);
                cam.transform.localRotation = Quaternion.Euler(new Vector3(x, 0f, 0f));
            }
            float h = GetAxis("Horizontal"), v = GetAxis("Vertical");
            if ((h != 0f || v != 0f) && dt != 0f)
            {
                // Diagonal input is scaled down to length 1.
                float length = MathF.Max(MathF.Sqrt(h * h + v * v), 1f);
                h /= length;
                v /= length;
                Vector3 f = Flat(transform.forward) * (v * (v > 0f ? ForwardSpeed : BackwardSpeed) * dt);
                Vector3 r = Flat(transform.right) * (h * StrafeSpeed * dt), p = transform.position;
                transform.position = new Vector3(p.x + f.x + r.x, p.y, p.z + f.z + r.z);
            }
            KeepToGround(dt);
        }

        private void KeepToGround(float dt)
        {
            Vector3 p = transform.position;
            float fallSpeed = Math.Max(verticalSpeed - Gravity * dt, -MaxFallSpeed);
            float reach = GroundCheck + (fallSpeed < 0f ? -fallSpeed * dt : 0f);
            Grounded = FindGround(p, reach, out float groundY) && p.y - Half - groundY <= reach;
            verticalSpeed = Grounded ? 0f : fallSpeed;
            // Stands on the ground, but is left alone when already there so a body at rest does not move; else falls.
            if (Grounded ? Math.Abs(groundY + Half - p.y) > 1e-4f : dt > 0f)
            {
                transform.position = new Vector3(p.x, Grounded ? groundY + Half : p.y + verticalSpeed * dt, p.z);
            }
        }

        // The top of the nearest collider below the head and within reach under the feet, on any layer
        // but Ignore Raycast (2), passing through triggers and this body's own colliders.
        private bool FindGround(Vector3 p, float reach, out float groundY)
        {
            Vector3 origin = new Vector3(p.x, p.y + Half, p.z);
            float remaining = 2f * Half + reach;
            for (int i = 0; i < 16 && remaining > 0f; i++)
            {
                if (!Physics.Raycast(origin, Vector3.down, out RaycastHit hit, remaining, ~(1 << 2)))
                {
                    break;
                }
                if (!hit.collider.isTrigger && !IsOwn(hit.collider.transform))
                {
                    groundY = hit.point.y;
                    return true;
                }
                // Go on from just inside the collider passed through, which the ray then ignores.
                float below = hit.point.y - 0.001f;
                remaining -= origin.y - below;
                origin = new Vector3(origin.x, below, origin.z);
            }
            groundY = 0f;
            return false;
        }

        private bool IsOwn(Transform t) => t != null && (t == transform || IsOwn(t.parent));

        private static Vector3 Flat(Vector3 d)
        {
            float length = MathF.Sqrt(d.x * d.x + d.z * d.z);
            return length < 1e-6f ? Vector3.zero : new Vector3(d.x / length, 0f, d.z / length);
        }
    }
}
