// The host's part of the Unity engine stand-in (what the Unity player does around the scripts): builds scenes,
// sends messages, runs frames and feeds input. Used by the example program and the tests, never by the game.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Host {
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly List<Object> played = new List<Object>();
        public static readonly List<Exception> errors = new List<Exception>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
        internal static int frame = 1;
        internal static int? pendingScene;
        static bool loading;
        static float fixedTime;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        // Clears every object, the clock, input, scenes and the record, and keeps prefs in the given file.
        public static void Reset(string prefsPath) {
            foreach (GameObject go in objects) {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            destroys.Clear();
            scenes.Clear();
            played.Clear();
            errors.Clear();
            pendingScene = null;
            frame = 1;
            fixedTime = 0f;
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = Time.smoothDeltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Social.localUser.authenticated = false;
            Input.Clear();
            // Seeds Random with 0 on every reset, so runs repeat, unlike Unity, which seeds it
            // differently at each launch.
            Random.InitState(0);
            PlayerPrefs.Open(prefsPath);
        }

        // Builds scene 0, as the player does at launch.
        public static void Start() {
            Build(scenes[0]);
        }

        // Runs a builder as a scene load: the objects it makes wake (Awake, OnEnable) only once it returns.
        public static void Build(Action build) {
            loading = true;
            try {
                build();
            } finally {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray()) {
                foreach (Component c in go.components.ToArray()) Sync(c);
            }
        }

        // A prefab asset: gets no messages, survives scene loads; its copies are live.
        public static GameObject Prefab(string name) {
            GameObject go = new GameObject(name);
            go.asset = true;
            return go;
        }

        // A blank art or audio asset that keeps its name and length.
        public static T Asset<T>(string name, float length = 0f) where T : Object, new() {
            T asset = new T();
            asset.name = name;
            if (asset is AudioClip audio) audio.length = length;
            if (asset is AnimationClip anim) anim.length = length;
            return asset;
        }

        public static void AddClips(Animation animation, params AnimationClip[] clips) {
            animation.clips.AddRange(clips);
        }

        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void Press(string button) { Input.down.Add(button); }
        public static void Mouse(Vector3 position) { Input.mousePosition = position; }
        public static void Touches(params Touch[] touches) {
            Input.touches.Clear();
            Input.touches.AddRange(touches);
        }
        public static void MouseButton(bool pressed) {
            if (pressed) Input.mouseDown = true; else Input.mouseUp = true;
        }

        public static void Run(float seconds) {
            for (int i = Mathf.RoundToInt(seconds * 60f); i > 0; i--) Frame();
        }

        public static void Frame() {
            // Every frame advances exactly 1/60 s, real time included, unlike Unity, where frame
            // length follows the wall clock. Run therefore rounds seconds to whole frames, so 0.1
            // s gives 6.
            float dt = 1f / 60f;
            Time.realtimeSinceStartup += dt;
            foreach (MonoBehaviour mb in Live()) {
                if (mb.live && !mb.started) {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            float endTime = Time.time + dt * Time.timeScale;
            while (Time.timeScale > 0f && fixedTime + Time.fixedDeltaTime <= endTime + 1e-5f) {
                fixedTime += Time.fixedDeltaTime;
                Time.time = fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.time = endTime;
            // smoothDeltaTime equals deltaTime here, while Unity smooths it over recent frames.
            Time.deltaTime = Time.smoothDeltaTime = dt * Time.timeScale;
            Time.unscaledDeltaTime = dt;
            Send("Update");
            foreach (MonoBehaviour mb in Live()) {
                foreach (Coroutine co in mb.routines.ToArray()) {
                    if (mb.live && mb.routines.Contains(co)) Advance(mb, co);
                }
            }
            Send("LateUpdate");
            frame++;
            foreach (KeyValuePair<float, Object> entry in destroys.ToArray()) {
                if (entry.Key <= Time.time) {
                    destroys.Remove(entry);
                    DestroyNow(entry.Value);
                }
            }
            Input.EndFrame();
            if (pendingScene.HasValue) {
                int index = pendingScene.Value;
                pendingScene = null;
                foreach (GameObject go in objects.ToArray()) {
                    if (go.transform.parent == null && !go.kept && !go.asset) DestroyNow(go);
                }
                Build(scenes[index]);
            }
        }

        // The components of type T on active scene objects.
        public static List<T> All<T>() {
            List<T> list = new List<T>();
            foreach (GameObject go in objects) {
                if (!go.activeInHierarchy || go.isAsset) continue;
                foreach (Component c in go.components) if (c is T t) list.Add(t);
            }
            return list;
        }

        static List<MonoBehaviour> Live() {
            return All<MonoBehaviour>().FindAll(mb => mb.live);
        }

        static void Send(string message) {
            foreach (MonoBehaviour mb in Live()) {
                if (mb.live && mb.started) Call(mb, message);
            }
        }

        // Collision and trigger messages reach disabled scripts too, as in Unity.
        internal static void SendTo(GameObject go, string message, object arg) {
            foreach (Component c in go.components.ToArray()) {
                if (c is MonoBehaviour mb && mb.awoken && go.activeInHierarchy) Call(mb, message, arg);
            }
        }

        static void Call(MonoBehaviour mb, string message, params object[] args) {
            string key = mb.GetType().FullName + "." + message;
            if (!methods.TryGetValue(key, out MethodInfo method)) {
                for (Type t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        // Only a method with exactly as many parameters as the arguments sent is
                        // called. Unity also calls collision and trigger handlers declared without
                        // a parameter.
                        if (m.Name == message && m.GetParameters().Length == args.Length) method = m;
                    }
                }
                methods[key] = method;
            }
            if (method == null) return;
            try {
                method.Invoke(mb, args);
            } catch (TargetInvocationException e) {
                errors.Add(e.InnerException);
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Advance(MonoBehaviour mb, Coroutine co) {
            if (frame < co.frame || Time.time < co.time) return;
            try {
                if (!co.routine.MoveNext()) {
                    mb.routines.Remove(co);
                    return;
                }
            } catch (Exception e) {
                mb.routines.Remove(co);
                errors.Add(e);
                Debug.LogError(e);
                return;
            }
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            co.frame = frame + 1;
            co.time = wait != null ? Time.time + wait.seconds : 0f;
        }

        // Sends Awake, OnEnable and OnDisable as the component's object and enabled state require.
        internal static void Sync(Component c) {
            MonoBehaviour mb = c as MonoBehaviour;
            if (loading || mb == null || mb.destroyed || mb.gameObject.isAsset) return;
            if (mb.gameObject.activeInHierarchy && !mb.awoken) {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool active = mb.gameObject.activeInHierarchy;
            bool live = active && mb.awoken && mb.enabled && !mb.dying;
            if (live && !mb.live) {
                mb.live = true;
                Call(mb, "OnEnable");
            } else if (!live && mb.live) {
                mb.live = false;
                if (!active || mb.dying) mb.routines.Clear();
                Call(mb, "OnDisable");
            }
        }

        internal static void SyncTree(GameObject go) {
            foreach (Component c in go.components.ToArray()) Sync(c);
            foreach (Transform child in go.transform.children.ToArray()) SyncTree(child.gameObject);
        }

        static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null) {
                Component c = (Component)obj;
                c.dying = true;
                Sync(c);
                c.gameObject.components.Remove(c);
                Gone(c);
                return;
            }
            go.dying = true;
            SyncTree(go);
            Finish(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        static void Finish(GameObject go) {
            foreach (Transform child in go.transform.children.ToArray()) Finish(child.gameObject);
            foreach (Component c in go.components) Gone(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        // OnDestroy reaches the scripts that were awoken, as in Unity.
        static void Gone(Component c) {
            if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            c.destroyed = true;
        }

        // Instantiate: copies the object with its children and components; references to its own parts point into the copy.
        internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CopyTree(source, null, map);
            loading = wasLoading;
            foreach (Object part in map.Values) {
                if (part is Component c && !(c is Transform)) Remap(c, map);
            }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = position.HasValue ? rotation : source.transform.rotation;
            SyncTree(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.activeSelf = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            if (parent != null) {
                go.transform._parent = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.components) {
                if (c is Transform) continue;
                Component copy = (Component)c.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map) {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object value = f.GetValue(c);
                    if (value is Delegate) {
                        f.SetValue(c, null);
                    } else if (value is Object o && map.TryGetValue(o, out Object mapped)) {
                        f.SetValue(c, mapped);
                    } else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++) {
                            if (copy.GetValue(i) is Object item && map.TryGetValue(item, out Object mappedItem)) copy.SetValue(mappedItem, i);
                        }
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }
}
