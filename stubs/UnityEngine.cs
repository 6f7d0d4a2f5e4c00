// Stand-in for the Unity engine (UnityEngine), written from what the scripts, the example and the tests call:
// objects and components, messages by name, prefabs, a frame loop with coroutines, plain 2D circle physics,
// layers, input, time, the camera, Application.Quit, the Animator and the math types. It is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>The object leaves the scene at the end of the frame.</summary>
        public static void Destroy(Object obj) => Scene.doomed.Add((GameObject)obj);

        /// <summary>Clones the original's object into the scene and gives back the clone's counterpart of it.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var clone = Scene.Clone(source, position, rotation);
            return (T)(original is GameObject ? (Object)clone : clone.components[source.components.IndexOf(original as Component)]);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Scene.objects.Add(this);
        }

        internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);
        /// <summary>
        /// In this stub this only flips the flag; Unity also sends OnEnable or OnDisable to the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// A missing receiver is silently ignored here, while Unity by default logs an error when
        /// no script on the object has the method.
        /// </summary>
        public void SendMessage(string methodName, object value) => Scene.Broadcast(gameObject, methodName, value);
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void StartCoroutine(string methodName, object value) =>
            Scene.StartCoroutine(this, (IEnumerator)Scene.Send(this, methodName, value));

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Scene.StartCoroutine(this, Repeat(methodName, time, repeatRate));

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            for (var wait = time; ; wait = repeatRate)
            {
                if (wait > 0) yield return new WaitForSeconds(wait);
                Scene.Send(this, methodName);
            }
        }
    }

    /// <summary>A child sits at its parent's position plus its own offset, and is inactive when its parent is.</summary>
    public class Transform : Component
    {
        public Transform parent;
        /// <summary>
        /// eulerAngles is a plain per-transform field here and is not combined with the parent's
        /// rotation, as Unity's world angles are.
        /// </summary>
        public Vector3 localPosition, eulerAngles, localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // A child's position is its parent's position plus its offset, ignoring the parent's
            // rotation and scale, which Unity applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    /// <summary>Host-facing: the scene that the editor would hold, and the frame loop that the engine would run.</summary>
    public static class Scene
    {
        public static readonly List<GameObject> objects = new();
        internal static readonly HashSet<GameObject> doomed = new();
        static readonly List<Routine> routines = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wake;
            public int frame;
        }

        public static void Clear()
        {
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            Physics2D.touching.Clear();
            Input.axes.Clear();
            Input.keys.Clear();
            Input.mousePosition = default;
            Application.quitRequested = false;
            Time.time = frame = 0;
        }

        /// <summary>Runs one frame: wake, FixedUpdate, physics, Update, coroutines, then destruction.</summary>
        public static void Step()
        {
            // Every Step here is one fixed 0.02 s frame with exactly one FixedUpdate. In Unity
            // deltaTime varies per frame, and FixedUpdate may run zero or several times in a
            // frame.
            Time.time = ++frame * Time.deltaTime;
            var live = Live<MonoBehaviour>().ToList();
            // Awake and Start are both sent at the next Step in this stub. Unity sends Awake
            // during AddComponent or Instantiate.
            foreach (var b in live.Where(b => !b.awake))
            {
                b.awake = true;
                Send(b, "Awake");
            }
            foreach (var b in live.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in live.Where(b => b.gameObject.active)) Send(b, "FixedUpdate");
            Physics2D.Step();
            foreach (var b in live.Where(b => b.gameObject.active)) Send(b, "Update");
            foreach (var r in routines.ToList())
                if (r.frame < frame && Time.time >= r.wake && !Advance(r)) routines.Remove(r);
            // Only the destroyed object leaves the list here, and its children stay in the scene.
            // Unity destroys the children as well.
            foreach (var o in doomed)
            {
                Broadcast(o, "OnDestroy");
                objects.Remove(o);
            }
            routines.RemoveAll(r => doomed.Contains(r.owner.gameObject));
            doomed.Clear();
            Input.keys.Clear();
        }

        /// <summary>The components of that type on the objects that are active in the scene.</summary>
        internal static IEnumerable<T> Live<T>() => objects.Where(o => o.active).SelectMany(o => o.components.OfType<T>());

        /// <summary>Calls the target's method of that name, private or not, as the engine's messages do.</summary>
        public static object Send(object target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Broadcast(GameObject target, string message, params object[] args)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList()) Send(b, message, args);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            if (Advance(routine)) routines.Add(routine);
        }

        static bool Advance(Routine routine)
        {
            routine.frame = frame;
            if (!routine.steps.MoveNext()) return false;
            routine.wake = routine.steps.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }

        /// <summary>Host-facing: takes an object out of the scene, to be cloned in by Instantiate.</summary>
        public static GameObject Prefab(GameObject original)
        {
            objects.Remove(original);
            return original;
        }

        /// <summary>New components of the same types, fields copied, references to the source's own pointed at the clone's.</summary>
        internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
            clone.transform.localScale = source.transform.localScale;
            clone.transform.position = position;
            clone.transform.eulerAngles = rotation.eulerAngles;
            var own = new Dictionary<object, object> { [source] = clone, [source.transform] = clone.transform };
            // This stub copies every field, private ones included, and does not clone child
            // objects. Unity's Instantiate copies only serialized fields and clones the whole
            // hierarchy.
            foreach (var c in source.components.Skip(1))
                own[c] = clone.Add((Component)Activator.CreateInstance(c.GetType()));
            foreach (var c in source.components.Skip(1))
                for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(c);
                        field.SetValue(own[c], value != null && own.TryGetValue(value, out var counterpart) ? counterpart : value);
                    }
            return clone;
        }
    }

    public static class Time
    {
        public const float deltaTime = 0.02f;
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class ScriptableObject : Object { }

    public static class Application
    {
        /// <summary>Host-facing: set once quitting was asked; the process goes on.</summary>
        public static bool quitRequested;
        /// <summary>
        /// Quit only sets the flag in this stub; in a built player Unity's Quit closes the
        /// application.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public enum KeyCode { Space, Escape, Mouse0, R }

    /// <summary>The host sets the axes and the cursor, and presses keys for the next frame.</summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new();
        internal static readonly HashSet<KeyCode> keys = new();
        public static Vector3 mousePosition;
        /// <summary>
        /// An axis that was never set reads as 0 here, while Unity throws for an axis name that is
        /// not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static void Press(KeyCode key) => keys.Add(key);
    }

    public class Camera : Component
    {
        public static Camera main => Scene.objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>There is no screen: a screen point is the world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    /// <summary>Records the state played; the scene sets one clip length for the whole Animator.</summary>
    public class Animator : Component
    {
        public string state;
        public float length;
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = length };
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>Integrates each physics step, velocity damped by drag; no gravity and no collision response.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag, mass = 1;
        Vector2 force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        internal void Step(float dt)
        {
            velocity = (velocity + force / mass * dt) / (1 + drag * dt);
            force = Vector2.zero;
            position += velocity * dt;
        }
    }

    /// <summary>A circle at its object's position, belonging to the Rigidbody2D on its object or a parent.</summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;

        internal Rigidbody2D body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D b) return b;
                return null;
            }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new();

        static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Scene.Live<Collider2D>().Where(c => (layerMask >> c.gameObject.layer & 1) != 0);

        /// <summary>The nearest circle that the segment from origin meets.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var d = direction.normalized;
            var hit = new RaycastHit2D();
            foreach (var c in Colliders(layerMask))
            {
                var m = origin - (Vector2)c.transform.position;
                float b = m.x * d.x + m.y * d.y, q = m.x * m.x + m.y * m.y - c.radius * c.radius, disc = b * b - q;
                if (disc < 0 || (q > 0 && b > 0)) continue;
                var t = MathF.Max(0, -b - MathF.Sqrt(disc));
                if (t <= distance)
                {
                    distance = t;
                    hit.collider = c;
                }
            }
            return hit;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).Select(c => (c, gap: Vector2.Distance(point, c.transform.position) - c.radius))
                .Where(p => p.gap < radius).OrderBy(p => p.gap).Select(p => p.c).FirstOrDefault();

        /// <summary>Moves the bodies, then tells the colliders of different bodies that begin to overlap.</summary>
        internal static void Step()
        {
            foreach (var body in Scene.Live<Rigidbody2D>().ToList())
                body.Step(Time.deltaTime);
            var all = Colliders(-1).Select(c => (collider: c, body: c.body)).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < all.Count; i++)
                for (var j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i].collider, b = all[j].collider;
                    if (all[i].body == all[j].body || Vector2.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Touch(a, b);
                    Touch(b, a);
                }
            // Only Enter messages exist in this stub; Unity also sends Stay and Exit messages.
            touching = now;
        }

        static void Touch(Collider2D self, Collider2D other)
        {
            var trigger = self.isTrigger || other.isTrigger;
            object message = trigger ? other : new Collision2D { gameObject = other.body?.gameObject ?? other.gameObject };
            foreach (var target in new[] { self.gameObject, self.body?.gameObject }.Where(o => o != null).Distinct())
                Scene.Broadcast(target, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", message);
        }
    }

    /// <summary>The host fills the table of layer names.</summary>
    public struct LayerMask
    {
        public static string[] names = { "Default" };
        public int value;
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Sum(l => 1 << l);
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => default;
        public static Vector2 right => new Vector2(1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static float SignedAngle(Vector2 from, Vector2 to) =>
            MathF.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * Mathf.Rad2Deg;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    /// <summary>Holds only the Euler angles it was made from.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
        public static float Abs(float f) => MathF.Abs(f);
        public static float Clamp(float value, float min, float max) => MathF.Min(MathF.Max(value, min), max);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        static readonly System.Random source = new();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)source.NextDouble() * (maxInclusive - minInclusive);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    /// <summary>A blend of two colours, the one at 0 and the one at 1, that the scene sets.</summary>
    public class Gradient
    {
        public Color from, to;

        public Color Evaluate(float time)
        {
            var t = Mathf.Clamp(time, 0, 1);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspectorAttribute : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class SerializeFieldAttribute : Attribute { }
}
