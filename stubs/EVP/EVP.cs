// Stand-in for Edy's Vehicle Physics (VehicleController, RigidbodyPause): written for this project, not the library's code.
using UnityEngine;

namespace EVP {
    // Arcade model: driveForce and brakeForce are accelerations (m/s2), independent of mass; tyres
    // keep no sideways velocity; yaw rate follows a bicycle model (speed * tan(steer) / wheelbase).
    public class VehicleController : MonoBehaviour {
        public float throttleInput, brakeInput, steerInput;
        public float maxSpeed = 20f, driveForce = 8f, brakeForce = 20f, steerAngle = 12f, wheelbase = 2f;

        /// <summary>
        /// Unlike Edy's Vehicle Physics, which drives the car through its configured wheels and
        /// their tyre friction, this stub has no wheels and moves the Rigidbody directly.
        /// </summary>
        void FixedUpdate() {
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb == null || rb.isKinematic) return;
            float dt = Time.fixedDeltaTime;
            Vector3 fwd = transform.forward, right = transform.right, v = rb.velocity;
            float speed = Vector3.Dot(v, fwd);
            float throttle = Mathf.Clamp(throttleInput, -1f, 1f);
            float s = speed + throttle * driveForce * dt;
            if (throttle * speed >= 0f && Mathf.Abs(s) > maxSpeed) s = Mathf.Abs(speed) < maxSpeed ? Mathf.Sign(s) * maxSpeed : speed;
            float b = Mathf.Clamp01(brakeInput) * brakeForce * dt;
            s = s > 0f ? Mathf.Max(0f, s - b) : Mathf.Min(0f, s + b);
            rb.AddForce(fwd * (s - speed) - right * Vector3.Dot(v, right), ForceMode.VelocityChange);
            float steer = Mathf.Clamp(steerInput, -1f, 1f) * steerAngle;
            if (steer != 0f && speed != 0f) {
                float yaw = speed * System.MathF.Tan(steer * Mathf.Deg2Rad) / wheelbase * Mathf.Rad2Deg * dt;
                rb.MoveRotation(rb.rotation * Quaternion.Euler(0f, yaw, 0f));
            }
        }
    }

    public class RigidbodyPause : MonoBehaviour {
        bool paused, wasKinematic;

        public bool pause {
            get { return paused; }
            set {
                if (value == paused) return;
                paused = value;
                Rigidbody rb = GetComponent<Rigidbody>();
                if (rb == null) return;
                if (value) {
                    wasKinematic = rb.isKinematic;
                    Freeze(rb);
                } else {
                    rb.isKinematic = wasKinematic;
                }
            }
        }

        void FixedUpdate() {
            if (!paused) return;
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null) Freeze(rb);
        }

        static void Freeze(Rigidbody rb) {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            rb.isKinematic = true;
        }
    }
}
