// A plain stand-in for the game engine's scripting API (UnityEngine), not the real engine: only the
// members that src/ calls, plus the host's part (Engine: the frame loop, the scene's objects and a
// trace of what a player would see or hear). Colliders are spheres, and nothing moves by itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        internal virtual bool Alive => !destroyed;

        public static implicit operator bool(Object o) => !(o is null) && o.Alive;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject may be passed here, since a component fails the cast, whereas Unity
        /// would remove just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add(((GameObject)obj, Time.time + t));

        /// <summary>
        /// Unlike Unity, this copies only the root's components, not its children, by a shallow
        /// member copy, so reference fields such as lists are shared with the original. The copy is
        /// active even when the original is not, and no Awake runs until the next Engine.Run. Unity
        /// copies the hierarchy, keeps the active state and wakes an active copy at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { layer = original.layer, tag = original.tag };
            foreach (Component c in original.components.Skip(1))
            {
                copy.Add(c.Clone());
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Log(copy, "show");
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Alive => gameObject.Alive;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;

        /// <summary>
        /// Searches inactive children too, while Unity's form without an argument skips inactive
        /// objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                found = found ?? child.GetComponentInChildren<T>();
            }
            return found;
        }

        public T GetComponentInParent<T>() where T : Component =>
            GetComponent<T>() ?? (transform.parent is null ? null : transform.parent.GetComponentInParent<T>());

        internal Component Clone()
        {
            Component copy = (Component)MemberwiseClone();
            if (copy is Behaviour b)
            {
                b.woken = b.started = false;
            }
            return copy;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool woken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (woken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, time = Time.time + time, rate = repeatRate });

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine r = new Engine.Routine { owner = this, routine = routine };
            Engine.routines.Add(r);
            Engine.Step(r);
        }

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.routine == routine);
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this));
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform { get; }
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Add(new Transform());
            Engine.objects.Add(this);
        }

        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
            return c;
        }

        /// <summary>
        /// No Awake or OnEnable runs here; the new component wakes on the next Engine.Run frame,
        /// whereas Unity calls Awake at once on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            Engine.Log(this, value ? "show" : "hide");
            if (was != activeInHierarchy) Engine.Activate(this, value);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Transform : Component
    {
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // There is no scale: world position is the parent's position plus its rotation applied
            // to the local position, while Unity also applies scale.
            get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Transform root => parentTransform is null ? this : parentTransform.root;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Transform GetChild(int index) => children[index];
        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float sqrMagnitude => Dot(this, this);
        public Vector3 normalized => sqrMagnitude > 0 ? this * (1 / (float)Math.Sqrt(sqrMagnitude)) : zero;

        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a - b).sqrMagnitude);
        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
    }

    /// <summary>
    /// Euler angles in degrees, applied z, then x, then y.
    /// </summary>
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion Euler(float x, float y, float z) => Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z);

        static Quaternion Axis(Vector3 axis, float degrees)
        {
            float s = (float)Math.Sin(degrees * Math.PI / 360);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(degrees * Math.PI / 360));
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            return f.sqrMagnitude == 0 ? identity : Euler(-Degrees(Math.Asin(f.y)), Degrees(Math.Atan2(f.x, f.z)), 0);
        }

        public Vector3 eulerAngles => new Vector3(
            Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
            Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

        static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        /// <summary>
        /// Turns the short way round, at most maxSpeed degrees a second.
        /// </summary>
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
        {
            // Unlike Unity's damped turn, smoothTime is ignored and the angle moves at the full
            // maxSpeed each frame until within reach. For example, from 350 to 10 the short delta
            // is 20; at maxSpeed 300 and step 1/30 it turns 10 a frame and returns 360 unwrapped.
            float delta = ((target - current) % 360 + 540) % 360 - 180;
            float turn = Math.Clamp(delta, -maxSpeed * Time.deltaTime, maxSpeed * Time.deltaTime);
            currentVelocity = turn / Time.deltaTime;
            return current + turn;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max) => generator.Next(min, max);
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }

    public static class Time
    {
        /// <summary>
        /// Game time advances only by the frames Engine.Run steps, a fixed 1/30 second each, not by
        /// the clock as in Unity; deltaTime is always that step.
        /// </summary>
        public static float time => Engine.frame * Engine.step;
        public static float deltaTime => Engine.step;
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key) => prefs.GetValueOrDefault(key) is int value ? value : 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key) => prefs.GetValueOrDefault(key) as string ?? "";
        public static void SetString(string key, string value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() => prefs.Clear();
    }

    /// <summary>
    /// Every collider is a sphere of its radius around its transform's position.
    /// </summary>
    public static class Physics
    {
        static List<Collider> Colliders() => Engine.components.OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders())
            {
                Vector3 m = origin - c.transform.position;
                float b = Vector3.Dot(m, d), inside = m.sqrMagnitude - c.radius * c.radius;
                if (inside <= 0 || b > 0 || b * b < inside) continue;
                float distance = -b - (float)Math.Sqrt(b * b - inside);
                if (distance <= maxDistance && (hitInfo.collider is null || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, transform = c.transform, point = origin + d * distance, distance = distance };
                }
            }
            return !(hitInfo.collider is null);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) =>
            Colliders().Any(c => (layerMask & 1 << c.gameObject.layer) != 0 && Vector3.Distance(Closest(start, end, c.transform.position), c.transform.position) <= c.radius);

        static Vector3 Closest(Vector3 a, Vector3 b, Vector3 p) =>
            a + (b - a) * ((b - a).sqrMagnitude == 0 ? 0 : Math.Clamp(Vector3.Dot(p - a, b - a) / (b - a).sqrMagnitude, 0, 1));

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => Vector3.Distance(c.transform.position, position) <= radius + c.radius).ToArray();
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform;
        public Vector3 point;
        public float distance;
    }

    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool enabled = true;
    }

    public class SphereCollider : Collider { }
    public class CharacterController : Collider { }
    public class Rigidbody : Component { public bool isKinematic; }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, int> states = new Dictionary<int, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Triggers and bools only log here; unlike Unity, no transition ever runs, so the state
        /// changes only through Play.
        /// </summary>
        public void SetTrigger(string name) => Engine.Log(this, "trigger " + name);
        /// <summary>
        /// Float parameters are discarded.
        /// </summary>
        public void SetFloat(string name, float value) { }

        public void SetBool(string name, bool value)
        {
            if (bools.GetValueOrDefault(name) == value) return;
            bools[name] = value;
            Engine.Log(this, name + " " + value);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPathHash = states.GetValueOrDefault(layerIndex) };
        /// <summary>
        /// The layer's state changes at once, with no transition, and its hash is taken from
        /// exactly the string given, so callers that compare must pass the same full path.
        /// </summary>
        public void Play(string stateName, int layer) => states[layer] = StringToHash(stateName);
        public static int StringToHash(string name) => name.Aggregate(17, (hash, c) => hash * 31 + c);
    }

    public struct AnimatorStateInfo { public int fullPathHash; }

    public class Animation : Behaviour
    {
        public void Play() => Engine.Log(this, "animation");
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Engine.Log(this, "sound " + clip.name);
        /// <summary>
        /// Stop does nothing here, while Unity's stops the source's playback.
        /// </summary>
        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        public void Emit(int count) => Engine.Log(this, "particles " + count);
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    /// <summary>
    /// The host's part: the scene's objects, the frame loop and the trace.
    /// </summary>
    public static class Engine
    {
        public const float step = 1f / 30;
        /// <summary>
        /// When set, one line for each thing a player would see or hear.
        /// </summary>
        public static TextWriter Trace;
        internal static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(GameObject target, float time)> destroys = new List<(GameObject, float)>();

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time, rate;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
            public float time;
        }

        /// <summary>
        /// Any object of the scene by its name, active or not.
        /// </summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

        /// <summary>
        /// Runs the frames for that many seconds, one frame at the least.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int n = Math.Max(1, (int)Math.Round(seconds / step)); n > 0; n--)
            {
                foreach (Behaviour b in components.OfType<Behaviour>().ToList())
                {
                    if (!b.woken && Active(b)) Wake(b);
                }
                frame++;
                foreach (Behaviour b in components.OfType<Behaviour>().ToList())
                {
                    if (b.woken && !b.started && b.enabled && Active(b))
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                }
                foreach (Behaviour b in components.OfType<Behaviour>().ToList())
                {
                    if (b.started && b.enabled && Active(b)) Call(b, "Update");
                }
                foreach (Invocation i in invokes.ToList())
                {
                    if (i.time > Time.time || !invokes.Contains(i) || !Active(i.owner)) continue;
                    if (i.rate > 0) i.time += i.rate;
                    else invokes.Remove(i);
                    Call(i.owner, i.method);
                }
                foreach (Routine r in routines.ToList())
                {
                    if (r.frame <= frame && r.time <= Time.time && routines.Contains(r) && Active(r.owner)) Step(r);
                }
                foreach (var d in destroys.ToList())
                {
                    if (d.time > Time.time) continue;
                    destroys.Remove(d);
                    Kill(d.target);
                }
            }
        }

        static bool Active(Component c) => c && c.gameObject.activeInHierarchy;

        internal static void Step(Routine r)
        {
            if (!r.routine.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frame + 1;
            r.time = r.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void Wake(Behaviour b)
        {
            b.woken = true;
            Call(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject go, bool on)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (go.activeInHierarchy != on) return;
                if (on && !b.woken) Wake(b);
                else if (b.woken && b.enabled) Call(b, on ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject, on);
            }
        }

        static void Kill(GameObject go)
        {
            if (!go) return;
            if (go.activeInHierarchy) Activate(go, false);
            Remove(go);
            Log(go, "destroy");
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            components.RemoveAll(c => ReferenceEquals(c.gameObject, go));
            foreach (Transform child in go.transform.children)
            {
                Remove(child.gameObject);
            }
        }

        /// <summary>
        /// Destroys every object, as loading a scene does.
        /// </summary>
        internal static void Clear()
        {
            TextWriter trace = Trace;
            Trace = null;
            foreach (GameObject go in objects.Where(o => o.transform.parent is null).ToList())
            {
                Kill(go);
            }
            Trace = trace;
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
        }

        /// <summary>
        /// Calls a message or an invoked method by its name, private or public, if the behaviour has it.
        /// </summary>
        internal static object Call(Behaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal static void Log(Object o, string what) => Trace?.WriteLine($"{Time.time:0.00} {o.name}: {what}");
    }
}
