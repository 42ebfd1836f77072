// A stand-in for the Unity engine, written from what src/ calls; not Unity. Only those members, with
// Unity's names and meanings, plus PlayerLoop, through which the host loads its scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        // A critically damped spring toward the target, stiff enough to arrive in about smoothTime.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float w = 4 / smoothTime, dt = Time.deltaTime;
            currentVelocity += (target - current) * (w * w * dt) - currentVelocity * (2 * w * dt);
            return current + currentVelocity * dt;
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Mathf { public static float Abs(float f) => Math.Abs(f); }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts a fixed 0.02 s here. Unity's deltaTime is the measured time of the
        /// last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public class Object
    {
        internal virtual bool Dead => false;
        public static implicit operator bool(Object o) => o is not null && !o.Dead;
        /// <summary>
        /// The clone keeps the original's name and gets Awake only at PlayerLoop's next Awake pass.
        /// Unity appends "(Clone)" to the name and calls Awake inside Instantiate for an active
        /// clone.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent) => original.Copy(parent);
        /// <summary>
        /// Objects are marked dead at once, so they test false in the same frame. Unity keeps a
        /// destroyed object alive until the current update loop ends.
        /// </summary>
        public static void Destroy(GameObject obj) { foreach (var t in obj.transform.Tree(true)) t.gameObject.dead = true; }
        public static T[] FindObjectsOfType<T>() where T : Component => PlayerLoop.Active().SelectMany(g => g.comps.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any tag string is accepted here. Unity throws for a tag that is not defined in the
        /// project.
        /// </summary>
        public string name, tag = "Untagged";
        public int layer;
        internal bool self = true, dead;
        internal readonly List<Component> comps = new();
        public GameObject(string name) { this.name = name; AddComponent<Transform>(); PlayerLoop.objects.Add(this); }
        internal override bool Dead => dead;
        internal bool Active => !dead && self && (!transform.parent || transform.parent.gameObject.Active);
        public Transform transform => (Transform)comps[0];
        public bool activeSelf => self;
        /// <summary>
        /// Only the flag changes here. Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => self = value;
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; comps.Add(c); return c; }

        // Copies the object, its components' fields and its children; local position and scale stay.
        internal GameObject Copy(Transform parent)
        {
            var g = new GameObject(name) { tag = tag, layer = layer, self = self };
            g.comps.AddRange(comps.Skip(1).Select(c => c.Copy(g)));
            g.transform.Attach(parent);
            g.transform.localPosition = transform.localPosition;
            g.transform.localScale = transform.localScale;
            foreach (var k in transform.kids) k.gameObject.Copy(g.transform);
            return g;
        }
    }

    public class Component : Object
    {
        internal bool awoke, started;
        public GameObject gameObject { get; internal set; }
        internal override bool Dead => gameObject.dead;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.Tree(includeInactive).SelectMany(t => t.gameObject.comps.OfType<T>()).ToArray();
        internal Component Copy(GameObject g)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = g;
            c.awoke = c.started = false;
            return c;
        }
    }

    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        Transform p;
        internal readonly List<Transform> kids = new();
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
        /// <summary>
        /// This is always the world x axis, since this Transform has no rotation. In Unity it turns
        /// with the object.
        /// </summary>
        public Vector3 right => new Vector3(1, 0, 0);
        public Vector3 lossyScale => p ? Vector3.Scale(p.lossyScale, localScale) : localScale;
        public Vector3 position
        {
            get => p ? p.position + Vector3.Scale(p.lossyScale, localPosition) : localPosition;
            set => localPosition = p ? Divide(value - p.position, p.lossyScale) : value;
        }
        // Keeps world position and scale, as Unity does.
        public Transform parent
        {
            get => p;
            set { Vector3 world = position, scale = lossyScale; Attach(value); position = world; localScale = p ? Divide(scale, p.lossyScale) : scale; }
        }
        internal void Attach(Transform t) { p?.kids.Remove(this); p = t; p?.kids.Add(this); }
        internal IEnumerable<Transform> Tree(bool all) =>
            all || gameObject.activeSelf ? kids.SelectMany(k => k.Tree(all)).Prepend(this) : Enumerable.Empty<Transform>();
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1;
        public void AddForce(Vector2 force) => velocity += force * (Time.deltaTime / mass);
        public void AddTorque(float torque) { } // rotation is not modelled
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal abstract Vector2 Size { get; }
        internal Vector2 Half => new Vector2(Math.Abs(Size.x * transform.lossyScale.x), Math.Abs(Size.y * transform.lossyScale.y)) * 0.5f;
    }
    public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1, 1); internal override Vector2 Size => size; }
    // A circle counts as its square.
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; internal override Vector2 Size => new Vector2(radius * 2, radius * 2); }
    public class Collision2D { public GameObject gameObject; }
    public class PlatformEffector2D : Behaviour { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new();
        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// A trigger here stays set until SetBool clears it. In Unity a trigger resets once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v;
    }

    public class SpriteRenderer : Component { public Sprite sprite; public bool flipX; }
    // A blank placeholder for art.
    public class Sprite : Object { }

    public static class Physics2D
    {
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => PlayerLoop.Colliders().FirstOrDefault(c =>
        {
            Vector2 d = c.transform.position - (Vector3)point, h = c.Half;
            return (layerMask >> c.gameObject.layer & 1) != 0 && Vector2.Distance(new Vector2(Math.Max(Math.Abs(d.x) - h.x, 0), Math.Max(Math.Abs(d.y) - h.y, 0)), default) <= radius;
        });
    }

    // The host's side: the scene builders, the loaded scene and one frame of the player loop.
    public static class PlayerLoop
    {
        public static List<Action> scenes = new();
        internal static readonly List<GameObject> objects = new();
        internal static int? pending;
        static readonly List<(MonoBehaviour b, IEnumerator e)> coroutines = new();
        static HashSet<(Collider2D, Collider2D)> contacts = new();

        internal static IEnumerable<GameObject> Active() => objects.Where(g => g.Active);
        internal static IEnumerable<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);
        static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();
        static object Call(Component b, string method, params object[] args) =>
            b && b.gameObject.Active ? b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(b, args) : null;
        static void Send(Component to, string method, object arg) { foreach (var b in to.gameObject.comps.OfType<MonoBehaviour>().ToList()) Call(b, method, arg); }
        static void Awake() { foreach (var b in Behaviours().Where(b => !b.awoke)) { b.awoke = true; Call(b, "Awake"); } }

        // Destroys the loaded scene, builds scene index and wakes its objects.
        public static void Load(int index)
        {
            foreach (var g in objects) g.dead = true;
            objects.Clear();
            coroutines.Clear();
            contacts.Clear();
            pending = null;
            scenes[index]();
            Awake();
        }

        public static void Frame()
        {
            Time.frameCount++;
            var running = coroutines.ToList();
            Awake();
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator e && e.MoveNext()) coroutines.Add((b, e));
            }
            // FixedUpdate runs exactly once per frame. Unity runs it zero or more times per frame,
            // driven by the fixed time step.
            foreach (var b in Behaviours()) Call(b, "FixedUpdate");
            Step();
            foreach (var b in Behaviours()) Call(b, "Update");
            // A coroutine resumes once per frame after Update whatever it yields. Unity waits
            // according to each yield instruction.
            coroutines.RemoveAll(c => !c.b || running.Contains(c) && !c.e.MoveNext());
            foreach (var g in objects.Where(g => g.dead)) g.transform.Attach(null);
            objects.RemoveAll(g => g.dead);
            if (pending is int i) Load(i);
        }

        static void Step()
        {
            foreach (var r in Object.FindObjectsOfType<Rigidbody2D>())
            {
                r.velocity += new Vector2(0, -9.81f) * (r.gravityScale * Time.deltaTime);
                r.transform.position += (Vector3)(r.velocity * Time.deltaTime);
            }
            var cols = Colliders().ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    var body = a.GetComponent<Rigidbody2D>() ?? b.GetComponent<Rigidbody2D>();
                    if (!body || !a.gameObject.Active || !b.gameObject.Active) continue;
                    Vector2 d = b.transform.position - a.transform.position, h = a.Half + b.Half, o = new Vector2(h.x - Math.Abs(d.x), h.y - Math.Abs(d.y));
                    if (o.x <= 0 || o.y <= 0) continue;
                    touching.Add((a, b));
                    bool first = !contacts.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (first) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); }
                        continue;
                    }
                    // Push the body out along the axis of least overlap and stop its motion into the other.
                    var n = o.x < o.y ? new Vector2(d.x < 0 ? 1 : -1, 0) : new Vector2(0, d.y < 0 ? 1 : -1);
                    if (body.gameObject != a.gameObject) n = n * -1;
                    body.transform.position += new Vector3(n.x * o.x, n.y * o.y, 0);
                    var v = body.velocity;
                    if (v.x * n.x < 0) v.x = 0;
                    if (v.y * n.y < 0) v.y = 0;
                    body.velocity = v;
                    if (first)
                    {
                        Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            contacts = touching;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { public static void LoadScene(int sceneBuildIndex) => PlayerLoop.pending = sceneBuildIndex; }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Started, Performed, Canceled }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object value;
            public InputActionPhase phase { get; }
            public CallbackContext(InputActionPhase phase, object value) { this.phase = phase; this.value = value; }
            public bool started => phase == InputActionPhase.Started;
            public T ReadValue<T>() where T : struct => (T)value;
            public bool ReadValueAsButton() => Convert.ToSingle(value) >= 0.5f;
        }
    }
}

namespace UnityEngine.UI { public class Image : Behaviour { } }

namespace TMPro { public class TextMeshProUGUI : UnityEngine.Behaviour { public string text; } }
