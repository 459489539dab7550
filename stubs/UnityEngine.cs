// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Audio, UnityEngine.SceneManagement):
// not the engine, a plain headless replacement that runs the game's scripts. Nothing is drawn or heard.
// Engine is the frame loop that the host (example/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y){ this.x = x; this.y = y; }
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 0 ? this / magnitude : this;
        public void Normalize(){ this = normalized; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static Vector2 Reflect(Vector2 v, Vector2 normal) => v - normal * (2 * Dot(v, normal));
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3();
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// t is not clamped here, so a t past 1 overshoots; Unity's Vector3.Lerp clamps t to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    // Keeps its Euler angles, and turns vectors about z alone: the 2D game turns nothing else.
    public struct Quaternion
    {
        Vector3 angles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angles = new Vector3(x, y, z) };
        public Vector3 eulerAngles => new Vector3((angles.x % 360 + 360) % 360, (angles.y % 360 + 360) % 360, (angles.z % 360 + 360) % 360);
        public static Vector3 operator *(Quaternion q, Vector3 v){
            float r = q.angles.z * Mathf.Deg2Rad, c = MathF.Cos(r), s = MathF.Sin(r);
            return new Vector3(c * v.x - s * v.y, s * v.x + c * v.y, v.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1){ this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
    }

    public struct Color32
    {
        public byte a;
    }

    public struct Bounds
    {
        public Vector3 center, extents;
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static float Clamp(float v, float min, float max) => MathF.Max(min, MathF.Min(max, v));
        public static float Atan(float f) => MathF.Atan(f);
        public static float Tan(float f) => MathF.Tan(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float DeltaAngle(float current, float target){ float d = ((target - current) % 360 + 360) % 360; return d > 180 ? d - 360 : d; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed){ rng = new System.Random(seed); }
        public static int Range(int min, int max) => rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at a sixtieth of a second, so every frame is alike; in Unity it is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime = 1 / 60f;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Only printed here; Unity opens the address in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.Error.WriteLine("OpenURL " + url);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header){ }
    }

    public class SpaceAttribute : Attribute { }

    public enum Space { World, Self }

    public enum KeyCode { Escape, Mouse0 }

    public class Gyroscope
    {
        /// <summary>
        /// These are fields the host writes here; in Unity, attitude and rotationRate are read-only
        /// values from the device.
        /// </summary>
        public Quaternion attitude = Quaternion.identity;
        public Vector3 rotationRate;
    }

    // Set by the host between frames; a key's down and up last one frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Gyroscope gyro = new Gyroscope();
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static void Press(KeyCode key){ held.Add(key); down.Add(key); }
        public static void Release(KeyCode key){ held.Remove(key); up.Add(key); }
        internal static void EndFrame(){ down.Clear(); up.Clear(); }
    }

    // Kept in a file, written by Save.
    public static class PlayerPrefs
    {
        /// <summary>
        /// A text file in the working folder with one key=value line each, ints only; Unity keeps
        /// prefs in a platform store and also holds floats and strings.
        /// </summary>
        static string file = "playerprefs.txt";
        static Dictionary<string, int> values;
        public static string path { get => file; set { file = value; values = null; } }
        static Dictionary<string, int> all => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();
        public static bool HasKey(string key) => all.ContainsKey(key);
        public static int GetInt(string key) => all.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value){ all[key] = value; }
        public static void Save() => File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));
        public static void DeleteAll() => all.Clear();
    }

    public class Object
    {
        public virtual string name { get; set; }

        // Copies the object with its components and their fields; the copy wakes at once.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent){
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.components.Clear();
            foreach (var c in original.components){
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                if (k is Transform t) copy.transform = t;
                copy.components.Add(k);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.parent = parent;
            Engine.AwakeAll();
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        public List<Component> components = new List<Component>();

        // inScene false makes a template (a prefab), which only Instantiate copies.
        public GameObject(string name, bool inScene = true){
            this.name = name;
            AddComponent<Transform>();
            if (inScene) Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// No OnEnable or OnDisable is sent, unlike Unity; switching an object on only wakes
        /// behaviours that have not had Awake yet.
        /// </summary>
        public void SetActive(bool value){
            activeSelf = value;
            Engine.AwakeAll();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // A Transform, such as a RectTransform, takes the place of the one the object has.
        public T AddComponent<T>() where T : Component, new(){
            var c = new T { gameObject = this };
            if (c is Transform t){
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        /// <summary>
        /// A world position that does not follow the parent, and localEulerAngles is the same as
        /// eulerAngles; in Unity a child moves and turns with its parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }
        public Vector3 up => rotation * new Vector3(0, 1, 0);
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self){
            var d = new Vector3(x, y, z);
            position += relativeTo == Space.Self ? rotation * d : d;
        }
        public void Rotate(float x, float y, float z){ eulerAngles += new Vector3(x, y, z); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    // Orthographic, looking down z from its position; its rotation is not taken into account.
    public class Camera : Component
    {
        public float orthographicSize = 5;
        /// <summary>
        /// The first active Camera, whatever its tag; Unity's Camera.main is the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        public float aspect => (float)Screen.width / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(
            transform.position.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
            transform.position.y + (p.y / Screen.height * 2 - 1) * orthographicSize, transform.position.z + p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(
            ((p.x - transform.position.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
            ((p.y - transform.position.y) / orthographicSize + 1) / 2 * Screen.height, p.z - transform.position.z);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Bounds bounds { get {
            if (vertices.Length == 0) return new Bounds();
            Vector3 min = vertices[0], max = vertices[0];
            foreach (var v in vertices){
                min = new Vector3(MathF.Min(min.x, v.x), MathF.Min(min.y, v.y), MathF.Min(min.z, v.z));
                max = new Vector3(MathF.Max(max.x, v.x), MathF.Max(max.y, v.y), MathF.Max(max.z, v.z));
            }
            return new Bounds { center = (min + max) * 0.5f, extents = (max - min) * 0.5f };
        } }
    }

    public class MeshFilter : Component { public Mesh mesh; }
    public class Material : Object { }
    public class Sprite : Object { }

    public class LineRenderer : Component
    {
        public int positionCount;
        public Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] points){ positions = points; }
    }

    public class TrailRenderer : Component { public void Clear(){ } }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play(){ isPlaying = true; }
    }

    // Keeps the triggers fired, for the host to show.
    public class Animator : Component
    {
        public List<string> triggers = new List<string>();
        public void SetTrigger(string name){ triggers.Add(name); }
    }

    public class AudioSource : Component
    {
        public bool isPlaying;
        public void Play(){ isPlaying = true; }
        public void Stop(){ isPlaying = false; }
    }

    public class Rigidbody2D : Component { public Vector2 velocity; }
    public class EdgeCollider2D : Component { public Vector2[] points = new Vector2[0]; }
    public struct ContactPoint2D { public Vector2 normal; }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds){ this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    // The frame loop. Each frame: Start for new behaviours, FixedUpdate, the physics step, Update, the tweens,
    // then the coroutines. A scene load asked for during a frame runs before the next one.
    public static class Engine
    {
        public static List<GameObject> scene = new List<GameObject>();
        public static int frameCount;
        internal static int pendingScene = -1;
        static bool loading;

        class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public float at; }
        static List<Routine> routines = new List<Routine>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Run(float seconds){
            for (int i = 0; i < MathF.Round(seconds / Time.deltaTime); i++) Frame();
        }

        public static void Frame(){
            if (pendingScene >= 0){
                // Every object is dropped at once, with no OnDestroy sent, and no object survives
                // the load the way DontDestroyOnLoad ones do in Unity.
                scene.Clear();
                routines.Clear();
                DG.Tweening.TweenExtensions.tweens.Clear();
                loading = true;
                SceneManagement.SceneManager.builders[pendingScene]();
                pendingScene = -1;
                loading = false;
                AwakeAll();
            }
            frameCount++;
            Time.time += Time.deltaTime;
            foreach (var b in Behaviours(false)){
                b.started = true;
                Send(b, "Start");
            }
            // FixedUpdate runs once a frame here; Unity runs it on its own fixed step, zero or
            // more times a frame.
            foreach (var b in Behaviours(true)) Send(b, "FixedUpdate");
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) Step(body);
            foreach (var b in Behaviours(true)) Send(b, "Update");
            DG.Tweening.TweenExtensions.Step(Time.deltaTime);
            foreach (var r in routines.ToList())
                if (r.frame <= frameCount && r.at <= Time.time + 1e-4f) Resume(r);
            Input.EndFrame();
        }

        static List<MonoBehaviour> Behaviours(bool started) =>
            Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.awoken && b.started == started).ToList();

        internal static void AwakeAll(){
            if (loading) return;
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.awoken)){
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        // Calls a message by name, private ones too, as Unity does; an exception is logged and the frame goes on.
        static void Send(MonoBehaviour b, string message, object arg = null){
            if (!b.gameObject.activeInHierarchy || !scene.Contains(b.gameObject)) return;
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var m))
                messages[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        // A body whose step would cross an edge stays where it is and is told of the collision.
        static void Step(Rigidbody2D body){
            Vector2 a = body.transform.position, b = a + body.velocity * Time.deltaTime;
            foreach (var edge in Object.FindObjectsOfType<EdgeCollider2D>())
                for (int i = 0; i + 1 < edge.points.Length; i++){
                    Vector2 p = edge.points[i], q = edge.points[i + 1];
                    // The body is stopped, not bounced, keeps its velocity, and is told on each
                    // frame its step would cross; no gravity acts. Unity resolves the contact,
                    // applies gravity and sends OnCollisionEnter2D once, on first touch.
                    if (Side(p, q, a) * Side(p, q, b) <= 0 && Side(a, b, p) * Side(a, b, q) < 0){
                        var hit = new Collision2D { gameObject = edge.gameObject,
                            contacts = new[] { new ContactPoint2D { normal = new Vector2(p.y - q.y, q.x - p.x).normalized } } };
                        foreach (var m in body.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnCollisionEnter2D", hit);
                        return;
                    }
                }
            body.transform.position = new Vector3(b.x, b.y, body.transform.position.z);
        }

        static float Side(Vector2 p, Vector2 q, Vector2 r) => (q.x - p.x) * (r.y - p.y) - (q.y - p.y) * (r.x - p.x);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body){
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Resume(r);
        }

        // Runs a coroutine to its next yield; one whose object is gone or inactive stops.
        static void Resume(Routine r){
            try {
                if (!r.owner.gameObject.activeInHierarchy || !scene.Contains(r.owner.gameObject) || !r.body.MoveNext()){
                    routines.Remove(r);
                    return;
                }
            }
            catch (Exception e){
                routines.Remove(r);
                Debug.LogError(e);
                return;
            }
            // Any other non-null yield, WaitForEndOfFrame included, resumes at the next coroutine
            // pass, which is the next frame's for a coroutine already resumed this frame. Unity
            // resumes WaitForEndOfFrame at the end of the same frame.
            r.frame = frameCount + (r.body.Current == null ? 1 : 0);
            r.at = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host registers a builder for each scene index.
        public static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        public static void LoadScene(int sceneBuildIndex){ Engine.pendingScene = sceneBuildIndex; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    public class Shadow : Component { public Color effectColor; }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true is returned; Unity's SetFloat returns false for a name the
        /// mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value){ values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
