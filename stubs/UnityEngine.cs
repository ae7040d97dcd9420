// A plain stand-in for the Unity engine: only the members that the project's scripts, CharacterMotor,
// the example and the tests call. Engine plays Unity's player loop; there is no renderer, speaker or device.
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>The player loop: begins an empty scene and runs its frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<(float time, Action run)> invokes = new(), destroys = new();
        static HashSet<(Collider, Collider)> contacts = new();
        internal static int frame;

        public static void NewScene()
        {
            objects.Clear(); invokes.Clear(); destroys.Clear(); contacts.Clear();
            frame = 0;
        }

        public static void Run(int frames = 1)
        {
            for (; frames > 0; frames--)
            {
                frame++;
                var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (var b in live.Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
                foreach (var b in live.Where(b => b.enabled && !b.started)) { b.started = true; Call(b, "Start"); }
                // Trigger and collision messages come after Update and invokes here, whereas Unity
                // sends them from its physics step, which runs ahead of Update.
                foreach (var b in live.Where(b => b.started && b.enabled && b.gameObject.activeInHierarchy)) Call(b, "Update");
                RunDue(invokes);
                var cols = Colliders().ToList();
                var now = new HashSet<(Collider, Collider)>();
                for (int i = 0; i < cols.Count; i++)
                    for (int j = i + 1; j < cols.Count; j++)
                    {
                        Collider a = cols[i], b = cols[j];
                        if (a.gameObject == b.gameObject || !a.Overlaps(b) || !now.Add((a, b)) || contacts.Contains((a, b))) continue;
                        // Only Enter messages are sent, once per pair as it begins to overlap;
                        // Unity also sends Stay and Exit messages.
                        if (a.isTrigger || b.isTrigger) { Send(a.gameObject, "OnTriggerEnter", b); Send(b.gameObject, "OnTriggerEnter", a); }
                        else { Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject }); Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject }); }
                    }
                contacts = now;
                RunDue(destroys);
            }
        }

        internal static IEnumerable<Collider> Colliders() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);

        static void RunDue(List<(float time, Action run)> list)
        {
            foreach (var d in list.Where(d => d.time <= Time.time + 1e-4f).ToList()) { list.Remove(d); d.run(); }
        }

        static void Send(GameObject g, string message, object arg)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, message, arg);
        }

        // Messages are found by name, private ones too, as Unity does.
        internal static void Call(MonoBehaviour b, string method, params object[] args) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
    }

    public class Object
    {
        public string name;

        // The object and its children leave the scene at the end of the frame, or t seconds later.
        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((Time.time + t, () =>
        {
            // A component passed here is ignored, while Unity's Destroy removes that component.
            if (obj is not GameObject g) return;
            foreach (var o in g.Tree().ToList()) Engine.objects.Remove(o);
            g.transform.parent = null;
        }));
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        /// <summary>
        /// Any string is accepted as a tag; Unity throws for a tag that isn't defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Collider collider => GetComponent<Collider>();
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        /// <summary>
        /// No OnEnable or OnDisable message is sent, and a newly active object's scripts wake on
        /// the next Run, whereas Unity calls Awake and OnEnable during SetActive.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public Animation animation => gameObject.animation;
        public AudioSource audio => gameObject.audio;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add((Time.time + time, () => { if (Engine.objects.Contains(gameObject)) Engine.Call(this, methodName); }));

        public static void print(object message) => Console.WriteLine(message);
    }

    /// <summary>A parent only groups its children; positions are world positions.</summary>
    public class Transform : Component
    {
        Transform p;
        internal readonly List<Transform> children = new();
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Transform parent
        {
            get => p;
            set { p?.children.Remove(this); p = value; p?.children.Add(this); }
        }
    }

    /// <summary>Unity's conventions: +z forward, +y up, a positive x angle pitches forward downwards.</summary>
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public static Vector3 up => new(0, 1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// A zero vector gives NaN components here; Unity's normalized returns the zero vector when
        /// the magnitude is very small.
        /// </summary>
        public Vector3 normalized => this / magnitude;

        public float this[int i]
        {
            get => i == 0 ? x : i == 1 ? y : z;
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator /(Vector3 a, float f) => new(a.x / f, a.y / f, a.z / f);
        public static Vector3 Reflect(Vector3 v, Vector3 n) => v - n * (2 * (v.x * n.x + v.y * n.y + v.z * n.z));
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        const float Deg = MathF.PI / 180;
        N.Quaternion q;

        public static Quaternion identity => new() { q = N.Quaternion.Identity };

        // Unity applies z, then x, then y, which is System.Numerics' roll, pitch, yaw.
        public static Quaternion Euler(float x, float y, float z) => new() { q = N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg) };
        public static Quaternion LookRotation(Vector3 f) => Euler(-MathF.Asin(f.normalized.y) / Deg, MathF.Atan2(f.x, f.z) / Deg, 0);
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new() { q = N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)) };

        public static Vector3 operator *(Quaternion r, Vector3 v)
        {
            var n = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), r.q);
            return new(n.X, n.Y, n.Z);
        }

        // Read back in [0, 360).
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * new Vector3(0, 0, 1), r = this * new Vector3(1, 0, 0), u = this * new Vector3(0, 1, 0);
                static float W(float rad) => (rad / Deg % 360 + 360) % 360;
                return new(W(MathF.Asin(Math.Clamp(-f.y, -1, 1))), W(MathF.Atan2(f.x, f.z)), W(MathF.Atan2(r.y, u.y)));
            }
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public record struct Ray(Vector3 origin, Vector3 direction);

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray.origin, ray.direction, out hit, distance);

        // Hits the nearest enabled collider of an active object within the distance; a ray that starts
        // inside a collider passes through it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
        {
            hit = default;
            var d = direction.normalized;
            foreach (var c in Engine.Colliders())
                if (c.Hit(origin, d, out float t, out Vector3 normal) && t <= distance)
                {
                    distance = t;
                    hit = new RaycastHit { point = origin + d * t, normal = normal, collider = c };
                }
            return hit.collider != null;
        }
    }

    /// <summary>A plain box of the given size around its transform's position.</summary>
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 size = new(1, 1, 1);

        internal bool Hit(Vector3 o, Vector3 d, out float near, out Vector3 normal)
        {
            near = float.MinValue;
            float far = float.MaxValue;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float a = (transform.position[i] - size[i] / 2 - o[i]) / d[i], b = (transform.position[i] + size[i] / 2 - o[i]) / d[i];
                if (a > b) (a, b) = (b, a);
                if (a > near) { near = a; axis = i; }
                if (b < far) far = b;
            }
            normal = default;
            normal[axis] = d[axis] > 0 ? -1 : 1;
            return near >= 0 && near <= far;
        }

        internal bool Overlaps(Collider o)
        {
            for (int i = 0; i < 3; i++)
                if (Math.Abs(transform.position[i] - o.transform.position[i]) * 2 >= size[i] + o.size[i]) return false;
            return true;
        }
    }

    /// <summary>
    /// A capsule here is the same box as any collider; Unity's CapsuleCollider has a rounded shape
    /// set by radius and height.
    /// </summary>
    public class CapsuleCollider : Collider { }

    public class CharacterController : Collider
    {
        public float slopeLimit = 45;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // A square view with a 60 degree field of view.
        public Ray ViewportPointToRay(Vector3 p) =>
            new(transform.position, (transform.rotation * new Vector3((p.x - .5f) * 1.155f, (p.y - .5f) * 1.155f, 1)).normalized);
    }

    public class AnimationState
    {
        public int layer;
    }

    public enum PlayMode { StopAll }

    /// <summary>Which clips play; no clip timing.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new();
        public readonly HashSet<string> playing = new();

        /// <summary>
        /// An unknown name creates a new state here; Unity's indexer returns null for a clip the
        /// component doesn't have.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();

        public void Play(string name, PlayMode mode)
        {
            // Any name starts playing here, while Unity plays only a clip added to the component
            // and returns false otherwise.
            playing.Clear();
            playing.Add(name);
        }

        public void Stop(string name) => playing.Remove(name);
        public bool IsPlaying(string name) => playing.Contains(name);
    }

    public class AnimationClip : Object { }

    public class AudioClip : Object { }

    /// <summary>The speaker's stand-in: each sound is one console line.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volume) => Console.WriteLine($"{gameObject.name} plays {clip?.name} at volume {volume}");
    }

    public static class Time
    {
        /// <summary>
        /// The step is fixed at 0.02 s, so runs repeat exactly; Unity's deltaTime follows the real
        /// frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => Engine.frame * deltaTime;
    }

    /// <summary>The stand-in of a keyboard or stick: GetAxis returns the value set in axes, 0 by default.</summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new();
        /// <summary>
        /// An axis that was never set reads 0; Unity throws for an axis not defined in its input
        /// settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> prefs = new();
        public static string GetString(string key) => prefs.GetValueOrDefault(key, "");
        public static void SetString(string key, string value) => prefs[key] = value;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum Color { red, green, blue }

    /// <summary>Draws nothing: there is no renderer.</summary>
    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored: Unity adds the required component when the script is added, while
        /// this stub adds nothing.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
