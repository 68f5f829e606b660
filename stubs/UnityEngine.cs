// Stand-in for the Unity engine: the part of its API that the game's scripts call, and the player loop
// (Engine) that a host drives: it builds the scenes and runs the frames. Nothing is drawn; the only
// physics is a Rigidbody's velocity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class Header : Attribute { public Header(string header) { } }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum ForceMode { Impulse }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        // Turns v by the unit quaternion q: v + w t + u x t, with u = (x, y, z) and t = 2 u x v.
        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Cross(u, v) * 2;
            return v + t * q.w + Cross(u, t);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.Rotate(q, v);
    }

    public class Object
    {
        /// <summary>
        /// A component's name is its own field here, not its GameObject's name as in Unity.
        /// </summary>
        public string name;
        internal bool destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Unlike Unity, which copies any Object with its children and points references inside the
        /// copy at the copy, this takes only a GameObject and copies component fields as they are,
        /// so such references still point at the original.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var clone = new GameObject(source.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            foreach (MonoBehaviour b in clone.Behaviours())
                Engine.Wake(b);
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type)
        {
            Object[] found = Engine.objects.Where(g => g.activeSelf).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            found.CopyTo(typed, 0);
            return typed;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        // Made while no scene is loaded, it is an asset (a prefab): never found, updated or destroyed.
        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            if (Engine.scene.name != null)
                Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (value)
                    Engine.Wake(b);
                else if (b.awake)
                    Engine.Call(b, "OnDisable");
            }
            if (!value)
                Engine.routines.RemoveAll(r => r.owner.gameObject == this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour b in Behaviours())
                received |= Engine.Call(b, methodName);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.active && g.name == name);

        internal List<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().ToList();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, options);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;
        public void AddRelativeForce(Vector3 force, ForceMode mode) => velocity += transform.rotation * force * (1 / mass);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public void Invoke(string methodName, float time) => Engine.Run(this, null, Delay(methodName, time));

        IEnumerator Delay(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, null, routine);

        public void StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.Method(this, methodName);
            Engine.Run(this, methodName, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }

        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this) && r.name == methodName);

        /// <summary>
        /// Also cancels Invoke calls, which run as routines here; in Unity StopAllCoroutines leaves
        /// pending Invokes alone.
        /// </summary>
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this));
    }

    public class Camera : Behaviour { }
    public class FlareLayer : Behaviour { }
    public class Flare : Object { }
    public class Light : Behaviour { public Flare flare; }
    public class Sprite : Object { }
    public class ScriptableObject : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public static class Time
    {
        public static float timeScale = 1, deltaTime;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so values are lost when the program ends, unlike Unity, which saves
        /// them.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object value) ? (int)value : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key) => prefs.TryGetValue(key, out object value) ? (string)value : "";
        public static void SetString(string key, string value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string loadedLevelName => Engine.scene.name;
        /// <summary>
        /// Only sets the flag the host's input loop stops on; Unity closes the player.
        /// </summary>
        public static void Quit() => Engine.quit = true;
        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
    }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Resources
    {
        /// <summary>
        /// A dictionary the host fills, not the project's Resources folders that Unity loads from.
        /// </summary>
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) => assets.TryGetValue(path, out Object asset) ? asset : null;
    }

    // The host's side: the build list, the scene's objects and the player loop.
    public static class Engine
    {
        public static string[] buildList;
        public static Action<string> build;
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static Scene scene;
        internal static int? pending;
        internal static readonly List<Routine> routines = new List<Routine>();
        static double time;
        static int frame;

        // One frame: Start, Update, coroutines and Invokes, LateUpdate, the bodies' moves, then the end of the frame.
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            frame++;
            List<MonoBehaviour> live = objects.SelectMany(g => g.Behaviours()).ToList();
            foreach (MonoBehaviour b in live)
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in live)
                if (Live(b) && b.started)
                    Call(b, "Update");
            foreach (Routine r in routines.ToList())
                if (!(r.wait is WaitForEndOfFrame) && r.Due() && routines.Contains(r))
                    Step(r);
            foreach (MonoBehaviour b in live)
                if (Live(b) && b.started)
                    Call(b, "LateUpdate");
            foreach (GameObject g in objects.Where(g => g.activeSelf))
                if (g.GetComponent<Rigidbody>() is Rigidbody body && !body.isKinematic)
                    g.transform.position += body.velocity * Time.deltaTime;
            EndFrame();
        }

        // The end of a frame: WaitForEndOfFrame resumes, then a pending scene load takes effect.
        public static void EndFrame()
        {
            foreach (Routine r in routines.ToList())
                if (r.wait is WaitForEndOfFrame && routines.Contains(r))
                    Step(r);
            if (pending is int index)
            {
                pending = null;
                Load(index);
            }
        }

        static bool Live(MonoBehaviour b) => b.enabled && b.gameObject.activeSelf;

        /// <summary>
        /// Old objects get OnDisable but no OnDestroy, which Unity also calls when a scene unloads.
        /// </summary>
        static void Load(int index)
        {
            foreach (GameObject g in objects)
            {
                foreach (MonoBehaviour b in g.Behaviours())
                    if (g.activeSelf && b.awake)
                        Call(b, "OnDisable");
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            routines.Clear();
            scene = new Scene { buildIndex = index, name = buildList[index] };
            build(scene.name);
            foreach (GameObject g in objects.ToList())
                foreach (MonoBehaviour b in g.Behaviours())
                    if (g.activeSelf && !b.awake)
                        Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awake)
            {
                b.awake = true;
                Call(b, "Awake");
            }
            if (b.enabled)
                Call(b, "OnEnable");
        }

        internal static MethodInfo Method(object target, string name) =>
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        internal static bool Call(object target, string name)
        {
            MethodInfo m = Method(target, name);
            m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            return m != null;
        }

        internal static void Run(MonoBehaviour owner, string name, IEnumerator routine)
        {
            var r = new Routine { owner = owner, name = name, routine = routine };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (!r.routine.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.wait = r.routine.Current;
            r.frame = frame;
            if (r.wait is WaitForSeconds w)
                r.until = time + w.seconds;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator routine;
            public object wait;
            public double until;
            public int frame;

            // null waits for the next frame; WaitForSeconds for that much scaled time.
            public bool Due() => wait is WaitForSeconds ? time >= until - 1e-4 : frame < Engine.frame;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.scene;

        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;

        public static void LoadScene(string sceneName)
        {
            int index = Array.IndexOf(Engine.buildList, sceneName);
            if (index < 0)
                Debug.LogError("Scene '" + sceneName + "' is not in the build list");
            else
                LoadScene(index);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Slider : Behaviour { public float value; }
    public class Image : Behaviour { public Sprite sprite; }
}
