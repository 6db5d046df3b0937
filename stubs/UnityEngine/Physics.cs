// Stand-in for the Unity engine's physics and navigation in a plain world: flat ground at y = 0,
// every collider an axis-aligned box around its center placed by its transform (shapes do not
// rotate), rays and sphere
// casts against those boxes, trigger messages for overlapping boxes, rigid bodies that fall and
// rest on the ground, and navigation agents that walk straight to their destination.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public struct RaycastHit {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Collider : Component {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal virtual Vector3 HalfSize(Vector3 scale) { return Vector3.zero; }

        public Bounds bounds {
            get {
                Vector3 scale = transform.lossyScale;
                Vector3 half = HalfSize(new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                return new Bounds(transform.TransformPoint(center), half * 2f);
            }
        }

        // The object whose rigid body carries this collider, if any.
        internal GameObject Body() {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody>() != null) return t.gameObject;
            return null;
        }
    }

    public class BoxCollider : Collider {
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize(Vector3 scale) { return Vector3.Scale(size, scale) * 0.5f; }
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;
        internal override Vector3 HalfSize(Vector3 scale) { return Vector3.one * radius * Mathf.Max(scale.x, scale.y, scale.z); }
    }

    public class CapsuleCollider : Collider {
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Vector3 HalfSize(Vector3 scale) {
            Vector3 half = Vector3.one * radius;
            if (direction == 0) half.x = Mathf.Max(height / 2f, radius);
            if (direction == 1) half.y = Mathf.Max(height / 2f, radius);
            if (direction == 2) half.z = Mathf.Max(height / 2f, radius);
            return Vector3.Scale(half, scale);
        }
    }

    public class CharacterController : Collider {
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3 HalfSize(Vector3 scale) { return Vector3.Scale(new Vector3(radius, Mathf.Max(height / 2f, radius), radius), scale); }

        /// <summary>
        /// Only the ground at y = 0 stops the move in this stub, while Unity collides with other
        /// colliders and returns collision flags.
        /// </summary>
        public void Move(Vector3 motion) {
            Vector3 p = transform.position + motion;
            transform.position = new Vector3(p.x, Mathf.Max(p.y, 0f), p.z);
        }
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;

        public void AddForce(Vector3 force) { velocity += force / mass * 0.02f; }

        internal override void EngineStep() {
            float dt = Time.deltaTime;
            if (useGravity) velocity.y -= 9.81f * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            Vector3 p = transform.position + velocity * dt;
            if (p.y <= 0f) {
                p.y = 0f;
                velocity.y = 0f;
            }
            transform.position = p;
        }
    }

    public static class Physics {
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        static List<Collider> Live(int layerMask) {
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>(false))
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) live.Add(c);
            return live;
        }

        // Where the ray enters the box, or -1 when it misses it within the distance.
        static float Enter(Ray ray, Bounds box, float maxDistance) {
            float near = 0f, far = maxDistance;
            for (int axis = 0; axis < 3; axis++) {
                float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                float min = axis == 0 ? box.min.x : axis == 1 ? box.min.y : box.min.z;
                float max = axis == 0 ? box.max.x : axis == 1 ? box.max.y : box.max.z;
                if (Mathf.Abs(d) < 1e-8f) {
                    if (o < min || o > max) return -1f;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return -1f;
            }
            return near;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        // The nearest box that the ray meets from outside.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = new RaycastHit();
            foreach (Collider c in Live(layerMask)) {
                Bounds box = c.bounds;
                float t = Enter(ray, box, maxDistance);
                if (t > 0f && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
            }
            return hitInfo.collider != null;
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask) {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Live(layerMask)) {
                Bounds box = c.bounds;
                box.size += Vector3.one * radius * 2f;
                float t = Enter(ray, box, maxDistance);
                if (t >= 0f) hits.Add(new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) });
            }
            return hits.ToArray();
        }

        static bool Overlap(Bounds a, Bounds b) {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y
                && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        static void Send(string message, Collider to, Collider other) {
            GameObject body = to.Body();
            foreach (MonoBehaviour m in to.gameObject.GetComponents<MonoBehaviour>()) m.Send(message, other);
            if (body != null && body != to.gameObject)
                foreach (MonoBehaviour m in body.GetComponents<MonoBehaviour>()) m.Send(message, other);
        }

        // Enter once, Stay each frame, Exit when the boxes part, for pairs with a trigger.
        internal static void Triggers() {
            // Pairs get trigger messages here with no rigid body on either side, whereas Unity
            // sends trigger events only when at least one of the two has a Rigidbody or
            // CharacterController.
            List<Collider> live = Live(~0);
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++) {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    GameObject body = a.Body();
                    if (body != null && body == b.Body()) continue;
                    if (Overlap(a.bounds, b.bounds)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            foreach (KeyValuePair<Collider, Collider> pair in now) {
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(message, pair.Key, pair.Value);
                Send(message, pair.Value, pair.Key);
            }
            foreach (KeyValuePair<Collider, Collider> pair in touching)
                if (!now.Contains(pair) && live.Contains(pair.Key) && live.Contains(pair.Value)) {
                    Send("OnTriggerExit", pair.Key, pair.Value);
                    Send("OnTriggerExit", pair.Value, pair.Key);
                }
            touching = now;
        }
    }

    public class NavMeshAgent : Behaviour {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public bool updatePosition = true;
        [NonSerialized] bool stopped, hasDestination;
        [NonSerialized] Vector3 target;

        public Vector3 destination { get { return target; } set { SetDestination(value); } }

        /// <summary>
        /// This stub always returns true and clears a stop, unlike Unity, where SetDestination
        /// returns false when no path is found and does not resume an agent halted by Stop.
        /// </summary>
        public bool SetDestination(Vector3 target) {
            this.target = target;
            hasDestination = true;
            stopped = false;
            return true;
        }

        public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, target) : 0f; } }
        public void Stop() { stopped = true; }
        public void Move(Vector3 offset) { transform.position += new Vector3(offset.x, 0f, offset.z); }
        internal override void EnabledChanged() { if (enabled) stopped = false; }

        internal override void EngineStep() {
            if (!enabled || stopped || !hasDestination) return;
            Vector3 way = target - transform.position;
            way.y = 0f;
            float left = way.magnitude - stoppingDistance;
            if (left <= 0.01f) return;
            if (updatePosition) transform.position += way.normalized * Mathf.Min(speed * Time.deltaTime, left);
            if (updateRotation)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(way), angularSpeed * Time.deltaTime);
        }
    }
}
