// Stand-in for the Unity engine's player loop, time, input, random numbers, logging, screen,
// application and settings. The host calls PlayerLoop.Frame once a frame and sets Input from
// typed commands.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {

    public static class PlayerLoop {
        public static float step = 1f / 60f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static bool loading;

        internal static void Awaken(Behaviour b) {
            b.awoken = true;
            if (b is MonoBehaviour m) m.Send("Awake", null);
        }

        // Awake for every behaviour of an active object that has not woken yet, as on activation.
        internal static void Wake(GameObject root) {
            if (loading || !root.activeInHierarchy) return;
            foreach (Behaviour b in root.GetComponentsInChildren<Behaviour>()) if (!b.awoken && !b.destroyed) Awaken(b);
        }

        static List<Behaviour> Live() {
            List<Behaviour> live = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is Behaviour b && b.enabled && b.awoken && !b.destroyed) live.Add(b);
            return live;
        }

        static void Call(string message, bool started) {
            foreach (Behaviour b in Live())
                if (b.started == started && !b.destroyed && b.isActiveAndEnabled && b is MonoBehaviour m) {
                    if (!started) b.started = true;
                    m.Send(message, null);
                }
        }

        public static void Frame() {
            // Every frame advances by the fixed step of 1/60 s times timeScale, whereas Unity's
            // deltaTime follows real frame time.
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Call("Start", false);
            Call("Update", true);
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) c.EngineStep();
            Physics.Triggers();
            foreach (Animator a in Object.FindObjectsOfType<Animator>(false)) if (a.enabled) a.Evaluate();
            Call("LateUpdate", true);
            Input.EndFrame();
            foreach (KeyValuePair<Object, float> due in destroys.ToArray())
                if (due.Value <= Time.time) {
                    destroys.Remove(due);
                    DestroyNow(due.Key);
                }
            objects.RemoveAll(go => go.destroyed);
            LoadPendingScene();
        }

        static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            if (obj is Component c && !(obj is Transform)) {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = obj is Component owned ? owned.gameObject : (GameObject)obj;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            foreach (Component part in go.components) part.destroyed = true;
        }

        // Loads the scene that SceneManager.LoadScene asked for: every object goes, the host's
        // builder makes the new ones, then they wake together.
        public static void LoadPendingScene() {
            string scene = SceneManager.pending;
            if (scene == null) return;
            SceneManager.pending = null;
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects.Clear();
            destroys.Clear();
            loading = true;
            try {
                SceneManager.builders[scene]();
            } finally {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) Wake(go);
        }
    }

    public static class Time {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float time;
        public static float timeScale = 1f;
    }

    public enum KeyCode { Alpha1, Alpha2, Alpha3, Alpha4, F1 }

    // Axes, buttons and keys by name as the host sets them; a press lasts one frame.
    public static class Input {
        static Dictionary<string, float> held = new Dictionary<string, float>();
        static HashSet<string> down = new HashSet<string>(), released = new HashSet<string>();
        public static Vector3 mousePosition;

        public static void Hold(string name, float axisValue = 1f) {
            if (!held.ContainsKey(name)) down.Add(name);
            held[name] = axisValue;
        }

        public static void Release(string name) { held.Remove(name); }

        public static void Press(string name) {
            Hold(name);
            released.Add(name);
        }

        public static void ReleaseAll() {
            held.Clear();
            down.Clear();
            released.Clear();
        }

        internal static void EndFrame() {
            down.Clear();
            foreach (string name in released) held.Remove(name);
            released.Clear();
        }

        /// <summary>
        /// Returns the held value at once, with none of the smoothing Unity applies to axes.
        /// </summary>
        public static float GetAxis(string axisName) { return held.TryGetValue(axisName, out float value) ? value : 0f; }
        public static bool GetButton(string buttonName) { return held.ContainsKey(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return held.ContainsKey(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
    }

    public static class Random {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
        /// <summary>
        /// NextDouble stays below 1, so max is never returned; Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    public enum LogType { Exception }

    public static class Debug {
        public static void LogException(Exception exception) {
            Console.Error.WriteLine(exception);
            Application.Report(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        internal static void Report(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
        public static void Quit() { quitting?.Invoke(); }
        /// <summary>
        /// Only prints the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public static class Screen {
        /// <summary>
        /// The size is fixed and writable here; in Unity it is read-only and follows the window.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class QualitySettings {
        public static int antiAliasing;

        /// <summary>
        /// Always reports level 0.
        /// </summary>
        public static int GetQualityLevel() { return 0; }
    }

    public enum CursorMode { Auto }

    public static class Cursor {
        public static Texture2D lastTexture;
        /// <summary>
        /// Only the texture is kept, and the hotspot and mode are ignored. lastTexture has no
        /// counterpart in Unity.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { lastTexture = texture; }
    }

    public struct LayerMask {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        /// <summary>
        /// Only "UI" and "Default" are known and every other name gives -1, whereas Unity resolves
        /// every layer defined in the project.
        /// </summary>
        public static int NameToLayer(string layerName) { return layerName == "UI" ? 5 : layerName == "Default" ? 0 : -1; }
    }
}

namespace UnityEngine.SceneManagement {

    public static class SceneManager {
        internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending;

        // The host registers the code that builds a scene, as the engine would load it from disk.
        public static void AddScene(string sceneName, Action build) { builders[sceneName] = build; }
        public static void LoadScene(string sceneName) { pending = sceneName; }
    }
}
