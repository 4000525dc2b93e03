// A stand-in for the Unity engine, not the engine: only the members that src/ and the start call,
// and a small player loop (Player) doing what Unity does for these scripts. Its renderer, physics,
// audio and input are plain text; sprites and sounds are blank placeholders known by name.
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

        /// <summary>
        /// Given a component, this copies only that component, still attached to the same
        /// GameObject, whereas Unity clones the component's whole GameObject. A cloned GameObject
        /// also keeps its name, where Unity appends "(Clone)".
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Clone();

        public static void Destroy(Object obj)
        {
            // Removal is immediate and a component passed here is ignored, whereas Unity also
            // destroys components and defers both to the end of the frame.
            if (obj is GameObject gameObject) Player.Scene.Remove(gameObject);
        }

        internal virtual Object Clone() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene) Player.Scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        internal override Object Clone()
        {
            var copy = new GameObject(name) { tag = tag };
            copy.components.Clear();
            foreach (var component in components)
            {
                var clone = (Component)component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform = copy.GetComponent<Transform>();
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;

        public void Translate(float x, float y, float z) =>
            position = new Vector3(position.x + x, position.y + y, position.z + z);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);

        // Unity calls Start, Update and OnGUI by name, private or not.
        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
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
    }

    public struct Rect
    {
        /// <summary>
        /// All four arguments are dropped, unlike Unity's Rect, which keeps them, so GUI.Label has
        /// no position.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool buttonDown;

        /// <summary>
        /// Only button 0 can report a press here, whereas Unity reports each mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
    }

    // One screen unit is one world unit, looking along z.
    public class Camera : Component
    {
        /// <summary>
        /// Any camera in the scene qualifies whatever its tag, whereas Unity's Camera.main takes
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Player.Scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// The ray simply starts at the screen point with no projection or direction, whereas Unity
        /// projects the point through the camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = position };
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider { }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        // Hits the collider whose unit box around its position holds the ray's x and y.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            // The first matching collider in scene order wins, not the nearest one along the ray
            // as in Unity.
            hit = new RaycastHit
            {
                collider = Player.Scene.Select(g => g.GetComponent<Collider>()).FirstOrDefault(c => c != null
                    && Math.Abs(c.transform.position.x - ray.origin.x) <= 0.5f
                    && Math.Abs(c.transform.position.y - ray.origin.y) <= 0.5f)
            };
            return hit.collider != null;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip clip) => Player.Sounds.Add(clip.name);
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) => Player.Labels.Add(text);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        // There is no editor to pause.
        public static void Break() { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Application
    {
        /// <summary>
        /// Only a flag is set and nothing stops, whereas a built Unity player exits.
        /// </summary>
        public static void Quit() => Player.HasQuit = true;
    }

    /// <summary>
    /// The player loop. Each frame: Start for the behaviours added since, Update, the coroutines that
    /// are due in the order they were started, OnGUI, then a scene load asked for during the frame.
    /// </summary>
    public static class Player
    {
        const float FrameTime = 1 / 64f;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> Scene = new List<GameObject>();
        public static readonly List<string> Sounds = new List<string>();
        internal static readonly List<string> Labels = new List<string>();
        public static string SceneName { get; private set; }
        public static bool HasQuit;
        internal static string pendingScene;
        static float time;
        static readonly List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float due;
        }

        /// <summary>An asset, such as a prefab: out of the scene, never hit by a ray, never updated.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        public static void Reset()
        {
            Scenes.Clear();
            Scene.Clear();
            Sounds.Clear();
            Labels.Clear();
            routines.Clear();
            SceneName = pendingScene = null;
            time = 0;
            HasQuit = false;
            Input.buttonDown = false;
        }

        /// <summary>Mouse button 0 down at that screen point for exactly one frame.</summary>
        public static void Click(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.buttonDown = true;
            Frame();
        }

        public static void Frame()
        {
            time += FrameTime;
            var behaviours = Scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours.Where(b => Scene.Contains(b.gameObject))) behaviour.Call("Update");
            routines.RemoveAll(r => !Scene.Contains(r.owner.gameObject));
            foreach (var routine in routines.Where(r => r.due <= time).ToList()) Step(routine);
            Labels.Clear();
            foreach (var behaviour in behaviours.Where(b => Scene.Contains(b.gameObject))) behaviour.Call("OnGUI");
            Input.buttonDown = false;
            if (pendingScene != null) Load();
        }

        /// <summary>Runs frames while a scene is loading or starting, or a coroutine is waiting.</summary>
        public static void RunWhileBusy()
        {
            for (int i = 0; i < 100000 && (pendingScene != null || routines.Count > 0
                || Scene.Any(g => g.components.OfType<MonoBehaviour>().Any(b => !b.started))); i++)
            {
                Frame();
            }
        }

        /// <summary>The screen as text: the scene, each sprite with its position, top row first, the labels
        /// and the sounds played since the last call.</summary>
        public static string Screen()
        {
            var rows = Scene.Select(g => g.GetComponent<SpriteRenderer>()).Where(s => s != null && s.sprite != null)
                .GroupBy(s => s.transform.position.y).OrderByDescending(row => row.Key)
                .Select(row => "y=" + row.Key + ": " + string.Join("  ", row.OrderBy(s => s.transform.position.x)
                    .Select(s => "x=" + s.transform.position.x + " " + s.sprite.name)));
            var text = string.Join(Environment.NewLine, new[] { "== " + SceneName + " ==" }.Concat(rows).Concat(Labels)
                .Append("sounds: " + string.Join(" ", Sounds)));
            Sounds.Clear();
            return text;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext()) routines.Remove(routine);
            else routine.due = time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : FrameTime);
        }

        static void Load()
        {
            SceneName = pendingScene;
            pendingScene = null;
            Scene.Clear();
            Labels.Clear();
            routines.Clear();
            Scenes[SceneName]();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            // Unity logs an error for a scene it cannot load rather than throwing.
            if (!Player.Scenes.ContainsKey(sceneName)) throw new ArgumentException("No scene named " + sceneName + " is registered");
            Player.pendingScene = sceneName;
        }
    }
}
