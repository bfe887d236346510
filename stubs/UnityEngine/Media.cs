// Stand-in for the Unity engine's audio, animation, rendering and camera types (UnityEngine): no sound or picture
// is made; clips keep their names and lengths. Written for this project, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
    public class AudioClip : Object {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        float started = float.NegativeInfinity, oneShotEnd = float.NegativeInfinity;
        bool playing;

        public bool isPlaying {
            get {
                float now = Time.realtimeSinceStartup;
                return (playing && clip != null && (loop || now - started < clip.length)) || now < oneShotEnd;
            }
        }

        public void Play() {
            playing = true;
            started = Time.realtimeSinceStartup;
            if (clip != null) Host.played.Add(clip);
        }

        public void Stop() {
            playing = false;
            oneShotEnd = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip) {
            if (clip == null) return;
            oneShotEnd = Mathf.Max(oneShotEnd, Time.realtimeSinceStartup + clip.length);
            Host.played.Add(clip);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
            // Only the clip is recorded here, whereas Unity creates a temporary GameObject with an
            // AudioSource at the position and destroys it once the clip ends.
            if (clip != null) Host.played.Add(clip);
        }
    }

    public class AnimationClip : Object {
        public float length { get; internal set; }
    }

    public class AnimationState {
        public float speed = 1f;
        internal AnimationClip clip;
        internal float started;
    }

    public class Animation : Behaviour {
        internal List<AnimationClip> clips = new List<AnimationClip>();
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState current;

        internal override Object Copy() {
            Animation copy = (Animation)base.Copy();
            copy.clips = new List<AnimationClip>(clips);
            copy.states = new Dictionary<string, AnimationState>();
            copy.current = null;
            return copy;
        }

        public AnimationState this[string name] {
            get {
                if (!states.TryGetValue(name, out AnimationState state)) {
                    AnimationClip clip = clips.Find(c => c.name == name);
                    if (clip == null) return null;
                    states[name] = state = new AnimationState { clip = clip };
                }
                return state;
            }
        }

        public bool isPlaying {
            get { return current != null && (Time.time - current.started) * current.speed < current.clip.length; }
        }

        public void CrossFade(string animation, float fadeLength) {
            // fadeLength is ignored: the new clip takes over at once, whereas Unity blends from
            // the running animations over fadeLength seconds.
            current = this[animation];
            if (current == null) return;
            current.started = Time.time;
            Host.played.Add(current.clip);
        }

        public void Stop() {
            current = null;
        }
    }

    public class Animator : Behaviour {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetInteger(string name, int value) { integers[name] = value; }
        public void StopPlayback() { }
    }

    public class Material : Object {
    }

    public class Renderer : Component {
        public Material[] materials = new Material[1];

        public Material material { get { return materials[0]; } set { materials[0] = value; } }
    }

    public class Camera : Behaviour {
        public int cullingMask = -1;
        public float orthographicSize = 1f;

        public static Camera main {
            get {
                foreach (Camera cam in allCameras) if (cam.tag == "MainCamera") return cam;
                return null;
            }
        }

        public static Camera[] allCameras {
            get { return Host.All<Camera>().FindAll(cam => cam.enabled).ToArray(); }
        }

        // Orthographic: the screen spans 2 * orthographicSize units high around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            // This mapping is used whether or not the camera is orthographic, whereas Unity
            // applies the camera's projection, which is perspective unless the camera is set to
            // orthographic.
            float x = (position.x / Screen.width * 2f - 1f) * orthographicSize * Screen.width / Screen.height;
            float y = (position.y / Screen.height * 2f - 1f) * orthographicSize;
            return transform.TransformPoint(new Vector3(x, y, position.z));
        }
    }

    public static class RenderSettings {
        public static Material skybox;
        public static Color ambientLight;
        public static Color fogColor;
        public static float fogStartDistance;
        public static float fogEndDistance;
    }

    public static class Gizmos {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
