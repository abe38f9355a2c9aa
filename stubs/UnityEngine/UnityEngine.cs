// A plain stand-in for the Unity engine, written from what the game's scripts in src/ call. It keeps
// one scene of GameObjects and runs frames: the scripts' Start and Update, falling bodies and box
// triggers. It draws nothing, plays no sound and has no collision response.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public enum KeyCode { None, Return, KeypadEnter, Q, W, O, P, Z, X, N, M, G, H }

    public enum HideFlags { None, HideInHierarchy }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    // Turns are kept as angles on the Transform, so a rotation carries nothing.
    public struct Quaternion {
        public static readonly Quaternion identity;
    }

    public static class Mathf {
        public static float Floor(float f) {
            return System.MathF.Floor(f);
        }

        public static float Min(float a, float b) {
            return System.Math.Min(a, b);
        }

        public static float Clamp(float value, float min, float max) {
            return System.Math.Clamp(value, min, max);
        }
    }

    public static class Random {
        // A fixed seed, so that the same frames and keys play the same game.
        private static readonly System.Random rng = new System.Random(1);

        public static float value {
            get { return (float) rng.NextDouble(); }
        }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
    }

    public static class Input {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) {
            return held.Contains(key);
        }
    }

    public class Object {
        public string name;
        public HideFlags hideFlags;

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) {
            Scene.destroyed.Add(obj);
        }

        // Copies a prefab into the scene. Prefabs never run, so the copies start with no state of
        // the engine's own.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.transform.position = position;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components) {
                Component clone = (Component) component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy;
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        // A prefab is kept out of the scene: it is never updated or found.
        public GameObject(string name, bool prefab = false) {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (!prefab) Scene.objects.Add(this);
        }

        public static GameObject Find(string name) {
            return Scene.objects.Find(o => o.name == name);
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public string tag {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        // Degrees about x, y and z, summed as Rotate is called.
        public Vector3 eulerAngles;

        public void Rotate(float x, float y, float z) {
            eulerAngles += new Vector3(x, y, z);
        }
    }

    public class MonoBehaviour : Component {
        internal bool started;

        // Calls the script's own Start, Update or OnTriggerEnter2D by name, as Unity does; a script
        // without it is skipped.
        internal void Send(string message, params object[] args) {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    // An axis-aligned box the size of the object's localScale around its position; z is ignored.
    public class Collider2D : Component {
        public bool isTrigger;

        internal bool Overlaps(Collider2D other) {
            Vector3 a = transform.position, b = other.transform.position;
            Vector3 size = transform.localScale, otherSize = other.transform.localScale;
            return System.Math.Abs(a.x - b.x) * 2 < size.x + otherSize.x && System.Math.Abs(a.y - b.y) * 2 < size.y + otherSize.y;
        }
    }

    // The falling body: it accelerates downward from rest and tells its object's scripts when its
    // collider enters a trigger. It passes through everything.
    public class Rigidbody2D : Component {
        private const float GRAVITY = 9.81f;
        private Vector3 velocity;
        private HashSet<Collider2D> inside;

        internal void Step(float deltaTime, List<Collider2D> triggers) {
            velocity.y -= GRAVITY * deltaTime;
            transform.position.y += velocity.y * deltaTime;
            inside ??= new HashSet<Collider2D>();
            Collider2D own = GetComponent<Collider2D>();
            foreach (Collider2D trigger in triggers) {
                if (own == null || !own.Overlaps(trigger)) {
                    inside.Remove(trigger);
                } else if (inside.Add(trigger)) {
                    foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>()) {
                        script.Send("OnTriggerEnter2D", trigger);
                    }
                }
            }
        }
    }

    // The editor's and the player loop's part, which the example and the tests call: the scene's
    // objects, and one frame with its time step and the keys held in it.
    public static class Scene {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyed = new List<Object>();

        public static void Frame(float deltaTime, params KeyCode[] keys) {
            Time.deltaTime = deltaTime;
            Input.held = new HashSet<KeyCode>(keys);
            // Scripts that this frame adds start on the next one.
            List<MonoBehaviour> scripts = Components<MonoBehaviour>();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started)) {
                script.started = true;
                script.Send("Start");
            }
            List<Collider2D> triggers = Components<Collider2D>().Where(c => c.isTrigger).ToList();
            foreach (Rigidbody2D body in Components<Rigidbody2D>()) {
                body.Step(deltaTime, triggers);
            }
            foreach (MonoBehaviour script in scripts) {
                script.Send("Update");
            }
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
        }

        private static List<T> Components<T>() {
            return objects.SelectMany(o => o.components).OfType<T>().ToList();
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
    }
}
