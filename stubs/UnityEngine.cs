// Stand-in for the Unity engine: objects, components, messages, coroutines, scaled time, scenes,
// PlayerPrefs and Social. No physics and no rendering: those parts only hold what they are told.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// The engine's loop, driven by the host: Awake, then Start before the first Update, Update,
    /// coroutines and delayed destroys each frame, and a requested scene loaded at the frame's end.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();
        internal static string nextScene;
        static List<Action> calls = new List<Action>();

        // Runs a service's callback on the next frame, as an answer arriving later would.
        public static void Invoke(Action call)
        {
            calls.Add(call);
        }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Wake();
            List<Action> due = calls;
            calls = new List<Action>();
            due.ForEach(call => call());
            foreach (MonoBehaviour b in Behaviours()) Call(b, "Update");
            // The list is taken after Update, so a routine started in Update that yields null is
            // stepped again in the same frame, since resumeAt equals Time.time; Unity resumes it
            // on the next frame.
            foreach (Routine r in routines.ToList()) if (Time.time >= r.resumeAt) r.Step();
            foreach (GameObject o in destroys.Where(d => Time.time >= d.Value).Select(d => d.Key).ToList()) Remove(o);
            if (nextScene != null)
            {
                objects.ToList().ForEach(Remove);
                scenes[nextScene]();
                nextScene = null;
                Wake();
            }
        }

        static void Wake()
        {
            // A disabled behaviour gets no Awake here, because Behaviours keeps only enabled ones;
            // Unity calls Awake on a disabled script once its object is active.
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awake)) { b.awake = true; Call(b, "Awake"); }
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        internal static object Call(MonoBehaviour b, string method, object arg = null)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m == null ? null : m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        static void Remove(GameObject o)
        {
            objects.Remove(o);
            destroys.Remove(o);
            routines.RemoveAll(r => r.owner.gameObject == o);
            o.transform.children.ForEach(c => Remove(c.gameObject));
        }
    }

    class Routine
    {
        public MonoBehaviour owner;
        public string name;
        public IEnumerator body;
        public float resumeAt;

        public void Step()
        {
            if (!Engine.routines.Contains(this)) return;
            if (body.MoveNext()) resumeAt = Time.time + (body.Current is WaitForSeconds w ? w.seconds : 0f);
            else Engine.routines.Remove(this);
        }
    }

    public class Object
    {
        public string name;

        public static void Destroy(GameObject obj, float t)
        {
            Engine.destroys[obj] = Time.time + t;
        }

        /// <summary>
        /// The copy keeps the original's name and is woken only at the next Wake, while Unity adds
        /// a "(Clone)" suffix and calls Awake during Instantiate.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            return original.Clone(null);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A message that no method receives is ignored silently here; Unity's SendMessage logs
            // an error by default when nothing receives it.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.position = transform.position;
            copy.transform.SetParent(parent);
            foreach (Component c in components.Skip(1))
            {
                Component k = c.Copy();
                k.gameObject = copy;
                copy.components.Add(k);
            }
            transform.children.ForEach(child => child.gameObject.Clone(copy.transform));
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void StartCoroutine(string methodName)
        {
            Run(methodName, (IEnumerator)Engine.Call(this, methodName));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Run(null, routine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
        }

        void Run(string name, IEnumerator body)
        {
            Routine r = new Routine { owner = this, name = name, body = body };
            Engine.routines.Add(r);
            r.Step();
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public Vector3 normalized { get { float m = (float)Math.Sqrt(x * x + y * y + z * z); return m > 0 ? this * (1 / m) : this; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material own;
        // Each renderer gets its own material on first use, so clones of a prefab fade apart.
        public Material material { get { return own ?? (own = new Material()); } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class CanvasRenderer : Component
    {
        public float alpha = 1f;

        public void SetAlpha(float value)
        {
            alpha = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Debug.Log("sound " + gameObject.name);
        }
    }

    public class Animation : Behaviour
    {
        public void Play()
        {
            Debug.Log("effect " + gameObject.name);
        }
    }

    public class Sprite : Object
    {
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are held in memory for one run only; Unity's PlayerPrefs are written to storage
        /// and survive restarts.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return prefs.TryGetValue(key, out object value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }

        public static bool HasKey(string key)
        {
            return prefs.ContainsKey(key);
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool multiTouchEnabled;
        public static Vector3 mousePosition;
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
        public static float time;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Environment.Exit(0);
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active;
        /// <summary>
        /// Active stays null until PlayGamesPlatform.Activate sets it, so this throws before then;
        /// in Unity, Social.Active starts as a built-in local platform.
        /// </summary>
        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            // The scene is swapped at the end of the Frame call in progress; Unity finishes a
            // LoadScene during the next frame.
            Engine.nextScene = sceneName;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        Sprite overridden;
        public Sprite overrideSprite { get { return overridden ?? sprite; } set { overridden = value; } }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }
    }
}
