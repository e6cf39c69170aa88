// Stand-in for the Unity engine (UnityEngine), in the old API these scripts use: only the members that
// the scripts and the start call. Values are held, not simulated: no physics, rendering or sound.
// Engine holds the engine's loop, which the host drives frame by frame.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d * (maxDistanceDelta / m);
        }
        public override string ToString() { return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")"; }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Holds only Euler angles in degrees, with Rotate adding to them, unlike Unity's x, y, z,
        /// w quaternion.
        /// </summary>
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / System.Math.PI);
        // Adding zero turns -0 into 0, which Unity's runtime prints without a sign.
        public static float Round(float f) { return (float)System.Math.Round(f) + 0f; }
        public static float Abs(float f) { return System.Math.Abs(f); }
        public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
        public static float Clamp(float value, float min, float max) { return System.Math.Clamp(value, min, max); }
        public static float DeltaAngle(float current, float target)
        {
            float d = (target - current) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { System.Console.Error.WriteLine(message); }
    }

    public class GameObject
    {
        public string name, tag = "Untagged";
        public Transform transform;
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public void SetActive(bool value) { activeSelf = value; }
        public T GetComponent<T>() { return (T)(object)components.Find(c => c is T); }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>Calls the named method, public or not, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                Engine.Call(c, methodName, value);
        }

        public static GameObject Find(string name) { return Engine.objects.Find(o => o.name == name && o.activeInHierarchy); }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string name { get { return gameObject.name; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.components.Find(c => c.GetType().Name == type); }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion localRotation;
        /// <summary>
        /// Setting parent only records it. Children keep their own position and do not move with
        /// the parent, unlike Unity, where a child follows its parent.
        /// </summary>
        public Transform parent;

        public void Rotate(float x, float y, float z)
        {
            localRotation.eulerAngles += new Vector3(x, y, z);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public static void print(object message) { Debug.Log(message); }
        public void StartCoroutine(IEnumerator routine) { Engine.Resume(routine); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Camera : Component
    {
        public static Camera main { get { return Engine.objects.Find(o => o.tag == "MainCamera").GetComponent<Camera>(); } }
        // Screen and world share one plane: a point maps to itself.
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray { origin = position }; }
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    /// <summary>A box of size around its object's position.</summary>
    public class Collider : Component
    {
        public Vector3 size;
    }

    public class Collision { }

    public static class Physics
    {
        /// <summary>Hits the nearest active collider whose box holds the ray's point.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            foreach (GameObject o in Engine.objects)
            {
                Collider c = o.GetComponent<Collider>();
                Vector3 d = ray.origin - o.transform.position;
                // Only x and y are tested against the box. z serves just to order hits, so the
                // lowest z wins, unlike Unity, which casts along a direction.
                if (c != null && o.activeInHierarchy && System.Math.Abs(d.x) <= c.size.x / 2 && System.Math.Abs(d.y) <= c.size.y / 2
                    && (hitInfo.collider == null || o.transform.position.z < hitInfo.collider.transform.position.z))
                    hitInfo.collider = c;
            }
            return hitInfo.collider != null;
        }
    }

    public enum RigidbodyInterpolation { None, Interpolate }

    public class Rigidbody : Component
    {
        public RigidbodyInterpolation interpolation;
        public Vector3 centerOfMass;
        public float mass = 1;
    }

    public class WheelCollider : Component
    {
        /// <summary>
        /// These are plain values: rpm changes only when it is assigned, and torques move nothing,
        /// unlike Unity, where the physics drives the wheels.
        /// </summary>
        public float brakeTorque, motorTorque, steerAngle, rpm, radius = 0.5f;
    }

    public struct WheelHit { }

    public enum AudioRolloffMode { Logarithmic, Linear }

    public class AudioClip { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool playOnAwake = true, loop;
        public AudioRolloffMode rolloffMode;
        public float volume = 1, pitch = 1;
        public List<AudioClip> oneShots = new List<AudioClip>();
        float playsFrom = float.PositiveInfinity;

        public bool isPlaying { get { return Time.unscaledTime >= playsFrom; } }
        public void PlayDelayed(float delay) { playsFrom = Time.unscaledTime + delay; }
        public void Stop() { playsFrom = float.PositiveInfinity; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }

    public class Animation : Component
    {
        public string playing;
        public void CrossFade(string animation) { playing = animation; }
    }

    public class Texture2D { }

    public class Sprite { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// A class here, unlike Unity's struct, so a Touch returned by GetTouch can be changed in
    /// place.
    /// </summary>
    public class Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Set by the host: the pointer's position and button, the touches, keys and tilt.</summary>
    public static class Input
    {
        public static Vector3 mousePosition, acceleration;
        public static bool mouseButton;
        public static List<Touch> touches = new List<Touch>();
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseButtonBefore;

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// The button argument is ignored, so every button reads as the one mouseButton, unlike
        /// Unity, which tells the buttons apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return mouseButton; }
        public static bool GetMouseButtonDown(int button) { return mouseButton && !mouseButtonBefore; }
        public static bool GetMouseButtonUp(int button) { return !mouseButton && mouseButtonBefore; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime, timeSinceLevelLoad, unscaledTime;
    }

    public static class Screen
    {
        public static int width = 800, height = 480;
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static string loadedLevelName;
        public static int loadedLevel, levelRequested = -1;
        /// <summary>
        /// This only records the index and loads nothing, unlike Unity, which loads the scene.
        /// </summary>
        public static void LoadLevel(int index) { levelRequested = index; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The values are held in memory only and are cleared by Engine.Load, unlike Unity, which
        /// saves them across runs.
        /// </summary>
        internal static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { return ints.GetValueOrDefault(key, defaultValue); }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class Resources
    {
        /// <summary>A blank placeholder of the type asked for.</summary>
        public static object Load(string path, System.Type type) { return System.Activator.CreateInstance(type); }
    }

    /// <summary>The engine's loop, driven by the host.</summary>
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        static List<(float at, IEnumerator routine)> routines = new List<(float, IEnumerator)>();

        /// <summary>Starts a level afresh: no objects, no input, time at zero, empty PlayerPrefs.</summary>
        public static void Load(string levelName, int index, RuntimePlatform platform)
        {
            objects.Clear();
            routines.Clear();
            PlayerPrefs.ints.Clear();
            Input.touches.Clear();
            Input.keysDown.Clear();
            Input.mouseButton = Input.mouseButtonBefore = false;
            Time.timeScale = 1;
            Time.timeSinceLevelLoad = Time.unscaledTime = 0;
            Application.loadedLevelName = levelName;
            Application.loadedLevel = index;
            Application.levelRequested = -1;
            Application.platform = platform;
        }

        /// <summary>One frame: Start where due, Update, then the coroutines whose wait has passed.</summary>
        public static void Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.unscaledTime += step;
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && Runs(b))
                    Call(b, "Update", null);
            foreach (var r in routines.ToArray())
                if (Time.timeSinceLevelLoad >= r.at - 1e-4f)
                {
                    routines.Remove(r);
                    Resume(r.routine);
                }
            Input.mouseButtonBefore = Input.mouseButton;
            Input.keysDown.Clear();
            Input.touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            Input.touches.ForEach(t => t.phase = TouchPhase.Stationary);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject o in objects)
                foreach (Component c in o.components)
                    if (c is MonoBehaviour b)
                        all.Add(b);
            return all;
        }

        static bool Runs(MonoBehaviour b) { return b.enabled && b.gameObject.activeInHierarchy; }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((Time.timeSinceLevelLoad + (routine.Current is WaitForSeconds w ? w.seconds : 0), routine));
        }

        internal static void Call(Component c, string method, object value)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (c is MonoBehaviour && m != null)
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}
