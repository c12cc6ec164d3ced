// Stand-in for Unity's engine (UnityEngine), which can't run here: only the members that the game's
// scripts in src/ and the example host call. It keeps the scene's objects, runs frames (Start, Update,
// a physics step of boxes), loads levels through a loader that the host registers and keeps PlayerPrefs
// in a file. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        public bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// The cast means a component passed here throws in this stub, whereas Unity accepts a
        /// component and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Clone(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            if (parent != null)
                copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.rotation = original.transform.rotation;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // A memberwise copy keeps reference fields pointing at the original's objects.
                // Unity instead points references inside the copied hierarchy at the copies.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.started = false;
                copy.components.Add(clone);
            }
            foreach (var child in original.transform.children)
                Clone(child.gameObject, copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        /// <summary>The loaded scene's objects, children included.</summary>
        public static List<GameObject> scene = new List<GameObject>();
        public string tag = "Untagged";
        public bool active = true;
        public Transform transform;
        public List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is sent here, whereas Unity calls them as the component is
            // added. The first message a script gets is Start in the next frame.
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class HideInInspector : Attribute { }

    /// <summary>Position, scale and rotation; children follow their parent's position.</summary>
    public class Transform : Component
    {
        public Transform parent;
        public List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // Only the parent's position is added; unlike Unity, the parent's rotation and scale
            // do not move or resize children.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void SetParent(Transform newParent)
        {
            var world = position;
            parent = newParent;
            // Unlike Unity, this stub does not remove the child from its old parent's children,
            // and a null parent throws instead of detaching.
            newParent.children.Add(this);
            position = world;
        }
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

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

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

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var turned = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(turned.x, turned.y, turned.z);
        }
    }

    public enum ForceMode { Force, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float angularDrag = 0.05f;
        internal Collider ground;
        internal List<Collider> triggers = new List<Collider>();

        // A force is applied over Unity's fixed step of 0.02 s.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += mode == ForceMode.Force ? force * 0.02f : force;
        /// <summary>
        /// Mass is taken as 1, matching Unity's default mass of 1.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += mode == ForceMode.Force ? torque * 0.02f : torque;
    }

    /// <summary>A box the size of the object's scale around its position.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        internal Vector3 min => transform.position - transform.localScale * 0.5f;
        internal Vector3 max => transform.position + transform.localScale * 0.5f;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (var box in Engine.Live<Collider>())
            {
                float near = 0, far = float.MaxValue;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    inside &= origin[i] > box.min[i] && origin[i] < box.max[i];
                    if (direction[i] == 0)
                    {
                        if (origin[i] < box.min[i] || origin[i] > box.max[i])
                            far = -1;
                        continue;
                    }
                    float t1 = (box.min[i] - origin[i]) / direction[i], t2 = (box.max[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far && near < nearest)
                {
                    nearest = near;
                    hit.point = origin + direction * near;
                }
            }
            return nearest < float.MaxValue;
        }

        /// <summary>
        /// Moves each body under gravity by its velocity and turns it by its angular velocity. A body
        /// coming down onto a solid box rests on its top: OnCollisionEnter goes to both objects when the
        /// touch starts, OnCollisionExit when it ends. Entering a trigger box sends OnTriggerEnter to it.
        /// </summary>
        internal static void Step(float dt)
        {
            var colliders = Engine.Live<Collider>();
            foreach (var body in Engine.Live<Rigidbody>())
            {
                var t = body.transform;
                body.velocity += Vector3.up * (-9.81f * dt);
                body.angularVelocity *= Math.Max(0, 1 - body.angularDrag * dt);
                var turn = body.angularVelocity * dt;
                float angle = turn.magnitude;
                if (angle > 0)
                {
                    var axis = turn * (MathF.Sin(angle / 2) / angle);
                    t.rotation = new Quaternion(axis.x, axis.y, axis.z, MathF.Cos(angle / 2)) * t.rotation;
                }
                float half = t.localScale.y / 2, bottom = t.position.y - half;
                var p = t.position + body.velocity * dt;
                Collider ground = null;
                // Only a solid box met from above stops a body, by holding it on the box's top.
                // Unlike Unity, sides are passed through, and a body resting on a box's top edge
                // needs bottom within 0.01 of it.
                foreach (var box in colliders)
                    if (!box.isTrigger && box.gameObject != body.gameObject && body.velocity.y <= 0 && bottom >= box.max.y - 0.01f
                        && p.y - half <= box.max.y && Overlaps(p, t.localScale, box, false) && (ground == null || box.max.y > ground.max.y))
                        ground = box;
                if (ground != null)
                {
                    p.y = ground.max.y + half;
                    body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                }
                t.position = p;
                if (ground != body.ground)
                {
                    var left = body.ground;
                    body.ground = ground;
                    if (left != null)
                        Touch(body, left, "OnCollisionExit");
                    if (ground != null)
                        Touch(body, ground, "OnCollisionEnter");
                }
                var inside = colliders.Where(box => box.isTrigger && box.gameObject.activeInHierarchy && Overlaps(t.position, t.localScale, box, true)).ToList();
                // Only the trigger's object gets OnTriggerEnter, and there is no OnTriggerStay or
                // OnTriggerExit. Unity sends these trigger messages to both objects.
                foreach (var box in inside.Except(body.triggers))
                    Engine.Send(box.gameObject, "OnTriggerEnter", body.GetComponent<Collider>());
                body.triggers = inside;
            }
        }

        static bool Overlaps(Vector3 p, Vector3 size, Collider box, bool withHeight)
        {
            for (int i = 0; i < 3; i++)
                if ((withHeight || i != 1) && (p[i] + size[i] / 2 <= box.min[i] || p[i] - size[i] / 2 >= box.max[i]))
                    return false;
            return true;
        }

        static void Touch(Rigidbody body, Collider other, string message)
        {
            Engine.Send(body.gameObject, message, new Collision { collider = other, gameObject = other.gameObject });
            Engine.Send(other.gameObject, message, new Collision { collider = body.GetComponent<Collider>(), gameObject = body.gameObject });
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object { }

    public class Sprite : Object { }

    public class Animator : Behaviour
    {
        public float speed = 1;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    /// <summary>No sound: only whether it plays, its volume and how far it has played.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1, time;
        public bool isPlaying;

        public void Play()
        {
            time = 0;
            isPlaying = true;
        }

        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
    }

    public enum KeyCode { Space, E, Escape }

    /// <summary>The host says which keys go down on the next frame and each axis's value.</summary>
    public static class Input
    {
        public static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    /// <summary>Kept in a small file in the working folder, as Unity keeps them on disk.</summary>
    public static class PlayerPrefs
    {
        const string file = "playerprefs.txt";

        static Dictionary<string, string> Load() => File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        static void Save(string key, string value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }

        static string Read(string key, string unset = "0") => Load().TryGetValue(key, out var value) ? value : unset;
        public static int GetInt(string key) => int.Parse(Read(key));
        public static float GetFloat(string key, float defaultValue = 0) => float.Parse(Read(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        public static void SetInt(string key, int value) => Save(key, value.ToString());
        public static void SetFloat(string key, float value) => Save(key, value.ToString(CultureInfo.InvariantCulture));
        public static void DeleteAll() => File.Delete(file);
    }

    public static class Application
    {
        public static string loadedLevelName;
        /// <summary>The host's: builds the scene of a build index and returns its name.</summary>
        public static Func<int, string> loader;
        public static bool quit;

        public static void LoadLevel(int index)
        {
            foreach (var old in GameObject.scene.Where(g => !g.kept))
            {
                old.destroyed = true;
                old.components.ForEach(c => c.destroyed = true);
            }
            GameObject.scene.RemoveAll(g => g.destroyed);
            loadedLevelName = loader(index);
            foreach (var g in GameObject.scene.Where(g => g.activeInHierarchy).ToList())
                Engine.Send(g, "OnLevelWasLoaded", index);
        }

        public static void Quit() => quit = true;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class QualitySettings
    {
        public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>The stand-in's own: what Unity's player does each frame, for the host to call.</summary>
    public static class Engine
    {
        internal static List<T> Live<T>() => GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        internal static void Send(GameObject target, string message, params object[] args)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
                Call(behaviour, message, args);
        }

        static void Call(MonoBehaviour behaviour, string message, object[] args)
        {
            var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.Log(e.InnerException);
            }
        }

        static bool Running(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>
        /// Start on each enabled behaviour not yet started (also those made during this pass), Update
        /// on every started one, then the physics step; Time.deltaTime is scaled by Time.timeScale.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            List<MonoBehaviour> fresh;
            while ((fresh = Live<MonoBehaviour>().Where(b => b.enabled && !b.started).ToList()).Count > 0)
                foreach (var b in fresh.Where(Running))
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            foreach (var b in Live<MonoBehaviour>().Where(b => b.started))
                if (Running(b))
                    Call(b, "Update", null);
            // One step per frame uses the scaled frame time, not Unity's repeated fixed steps of
            // 0.02 s.
            Physics.Step(Time.deltaTime);
            foreach (var audio in Live<AudioSource>().Where(a => a.isPlaying))
                audio.time += seconds;
            Input.down.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Only imported by GameController; nothing in it is called.
    public static class SceneManager { }
}
