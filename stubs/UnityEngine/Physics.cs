// Stand-in for the Unity engine's physics (UnityEngine): axis-aligned box colliders, raycasts, rigidbodies with
// gravity that rest on solid colliders, and enter messages; written for this project, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Component {
        public bool isTrigger;
        public bool enabled = true;

        internal abstract Vector3 min { get; }
        internal abstract Vector3 max { get; }

        public Rigidbody attachedRigidbody {
            get {
                for (Transform t = transform; t != null; t = t.parent) {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Bounds here follow only the position, center and size, unlike Unity, where a BoxCollider
        /// also turns and scales with its transform.
        /// </summary>
        internal override Vector3 min { get { return transform.position + center - size * 0.5f; } }
        internal override Vector3 max { get { return transform.position + center + size * 0.5f; } }
    }

    public class Rigidbody : Component {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        internal bool sleeping;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// Velocity changes at once in this stub and kinematic bodies are not left out, unlike
        /// Unity, which applies the force at the next physics step and ignores it on a kinematic
        /// body.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
            sleeping = false;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.fixedDeltaTime;
            velocity += force;
        }

        // As in Unity's default: a force, falling off from the closest point of the body's collider, pushing at its centre.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
            Collider col = GetComponent<Collider>();
            Vector3 closest = col != null ? Vector3.Min(Vector3.Max(explosionPosition, col.min), col.max) : position;
            Vector3 centre = col != null ? (col.min + col.max) * 0.5f : position;
            float distance = Vector3.Distance(closest, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 away = centre - (explosionPosition - Vector3.up * upwardsModifier);
            AddForce(away.normalized * explosionForce * falloff, ForceMode.Force);
        }

        /// <summary>
        /// Moves the transform at once, unlike Unity, which moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 newPosition) { position = newPosition; }
        public void MoveRotation(Quaternion newRotation) { rotation = newRotation; }

        public void Sleep() {
            sleeping = true;
            velocity = Vector3.zero;
        }
    }

    public struct RaycastHit {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public struct ContactPoint {
        public Vector3 point;
    }

    public class Collision {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() {
            return Host.All<Collider>().FindAll(c => c.enabled);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            direction = direction.normalized;
            foreach (Collider col in Colliders()) {
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                Vector3 lo = col.min, hi = col.max;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int axis = 0;
                for (int i = 0; i < 3; i++) {
                    float o = origin[i], d = direction[i];
                    if (Mathf.Abs(d) < 1e-8f) {
                        if (o < lo[i] || o > hi[i]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
                    if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
                    if (t1 > enter) { enter = t1; axis = i; }
                    exit = Mathf.Min(exit, t2);
                }
                // A ray that starts inside a collider does not hit it.
                if (enter < 0f || enter > exit || enter > maxDistance || enter >= hitInfo.distance) continue;
                Vector3 normal = Vector3.zero;
                normal[axis] = -Mathf.Sign(direction[axis]);
                hitInfo = new RaycastHit { point = origin + direction * enter, normal = normal, distance = enter, collider = col };
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers) {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        static bool Overlap(Collider a, Collider b, float margin) {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            for (int i = 0; i < 3; i++) {
                if (amin[i] > bmax[i] + margin || bmin[i] > amax[i] + margin) return false;
            }
            return true;
        }

        // One fixed step: integrate bodies, push them out of solid colliders, then send the enter messages.
        internal static void Step(float dt) {
            List<Collider> colliders = Colliders();
            Dictionary<Rigidbody, Vector3> velocities = new Dictionary<Rigidbody, Vector3>();
            foreach (Collider col in colliders) {
                Rigidbody body = col.GetComponent<Rigidbody>();
                if (body == null || velocities.ContainsKey(body)) continue;
                velocities[body] = body.velocity;
                if (body.isKinematic || body.sleeping) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                velocities[body] = body.velocity;
                body.position += body.velocity * dt;
                if (col.isTrigger) continue;
                foreach (Collider other in colliders) {
                    if (other.isTrigger || other.transform.root == col.transform.root || !Overlap(col, other, 0f)) continue;
                    PushOut(body, col, other);
                }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Only enter messages are sent, and a kinematic body overlapping a static
                    // collider still gets them, unlike Unity, which also sends stay and exit
                    // messages and reports no collision for that pair.
                    if ((ra == null && rb == null) || a.transform.root == b.transform.root || !Overlap(a, b, 0.01f)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger) {
                        Host.SendTo(a.gameObject, "OnTriggerEnter", b);
                        Host.SendTo(b.gameObject, "OnTriggerEnter", a);
                    } else {
                        Vector3 va = ra != null && velocities.ContainsKey(ra) ? velocities[ra] : Vector3.zero;
                        Vector3 vb = rb != null && velocities.ContainsKey(rb) ? velocities[rb] : Vector3.zero;
                        Vector3 point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
                        ContactPoint[] contacts = { new ContactPoint { point = point } };
                        Host.SendTo(a.gameObject, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = va - vb, contacts = contacts });
                        Host.SendTo(b.gameObject, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = vb - va, contacts = contacts });
                    }
                }
            }
            touching = now;
        }

        static void PushOut(Rigidbody body, Collider col, Collider solid) {
            int axis = 0;
            float best = float.PositiveInfinity, push = 0f;
            for (int i = 0; i < 3; i++) {
                float up = solid.max[i] - col.min[i], down = col.max[i] - solid.min[i];
                float depth = Mathf.Min(up, down);
                if (depth < best) {
                    best = depth;
                    axis = i;
                    push = up < down ? up : -down;
                }
            }
            Vector3 offset = Vector3.zero;
            offset[axis] = push;
            body.position += offset;
            Vector3 v = body.velocity;
            if (v[axis] * push < 0f) v[axis] = 0f;
            // Resting on top of a solid collider: sliding friction (Unity's default coefficient, 0.6) slows it.
            if (axis == 1 && push > 0f) {
                Vector3 slide = new Vector3(v.x, 0f, v.z);
                float drop = 0.6f * -gravity.y * Time.fixedDeltaTime;
                slide = slide.magnitude > drop ? slide * (1f - drop / slide.magnitude) : Vector3.zero;
                v = new Vector3(slide.x, v.y, slide.z);
            }
            body.velocity = v;
        }
    }
}
