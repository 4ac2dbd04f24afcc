// Stand-in for Unity's physics and camera (colliders as axis-aligned boxes, trigger messages,
// raycasts, a Rigidbody that keeps its settings and velocity, CharacterController on a flat floor):
// not the real engine, and no rigid-body simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1f;
        public bool freezeRotation;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                default: velocity += force * Time.fixedDeltaTime; break;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Vector3 Center => transform.position;
        internal virtual Vector3 HalfSize => Vector3.zero;
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isAsset;

        // The body a collider moves with: its Rigidbody, else a CharacterController of its own.
        internal Component Body => (Component)attachedRigidbody ?? (this as CharacterController);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center => transform.TransformPoint(center);
        /// <summary>
        /// The half extents ignore the Transform's scale and rotation, so the box stays
        /// world-axis-aligned at its local size; Unity's BoxCollider scales and rotates with its
        /// Transform.
        /// </summary>
        internal override Vector3 HalfSize => size / 2f;
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;
        public bool isGrounded { get; private set; }
        internal override Vector3 Center => transform.TransformPoint(center);
        /// <summary>
        /// The controller is treated as a box as wide as the radius and as tall as the height;
        /// Unity shapes a CharacterController as a capsule.
        /// </summary>
        internal override Vector3 HalfSize => new Vector3(radius, height / 2f, radius);

        // Moves over a flat floor at y = 0 that stops the fall.
        public void Move(Vector3 motion)
        {
            Vector3 target = transform.position + motion;
            isGrounded = target.y <= 0f;
            if (isGrounded)
            {
                target.y = 0f;
            }
            transform.position = target;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static string LayerToName(int layer) =>
            Host.layers.TryGetValue(layer, out string name) ? name : layer >= 0 && layer < builtIn.Length ? builtIn[layer] : "";
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> LiveColliders()
        {
            List<Collider> live = new List<Collider>();
            foreach (GameObject go in Host.SceneObjects())
            {
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.Live)
                    {
                        live.Add(c);
                    }
                }
            }
            return live;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 gap = a.Center - b.Center, reach = a.HalfSize + b.HalfSize;
            return Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y && Math.Abs(gap.z) < reach.z;
        }

        // One physics step: trigger enter, stay and exit for overlapping pairs where one is a trigger.
        internal static void Step()
        {
            List<Collider> live = LiveColliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    Component body = a.Body;
                    // Trigger messages fire here even when neither collider has a Rigidbody or
                    // CharacterController, as with two static colliders; Unity sends trigger
                    // messages only when at least one of the pair has one.
                    if ((a.isTrigger || b.isTrigger) && (body == null || body != b.Body) && Overlap(a, b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var pair in now)
            {
                Notify(pair, contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            foreach (var pair in contacts)
            {
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live)
                {
                    Notify(pair, "OnTriggerExit");
                }
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Notify((Collider a, Collider b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        static void Tell(Collider self, Collider other, string message)
        {
            if (self.destroyed || other.destroyed)
            {
                return;
            }
            Host.SendToScripts(self.gameObject, message, new object[] { other }, false);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Host.SendToScripts(body.gameObject, message, new object[] { other }, false);
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

        // The nearest live collider the ray enters within maxDistance; one it starts inside is skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            direction = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                if (Enter(origin, direction, c.Center - c.HalfSize, c.Center + c.HalfSize, out float t) && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = origin + direction * t };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Enter(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float enter)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-9f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        enter = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            enter = near;
            return near <= far && near >= 0;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // A perspective ray from the camera through a pixel of the screen.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float aspect = (float)Screen.width / Screen.height;
            float x = (2f * position.x / Screen.width - 1f) * tan * aspect;
            float y = (2f * position.y / Screen.height - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }
}
