// Stand-in for the Unity engine, not its code: the frame loop, scene loading, input, time, saved
// settings and JSON that the game's scripts call. The host (example/) builds each scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        // A fixed camera: 20 pixels a world unit, world (0, 0) at the centre of the screen.
        internal const float pixelsPerUnit = 20;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static string[] buildList;
        internal static Action<string> buildScene;
        internal static Scene activeScene;
        internal static string loading;
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        // A fresh start: every object leaves, time and input are reset and the scene is built.
        internal static void Start(string[] scenes, Action<string> build, string scene)
        {
            objects.ToList().ForEach(Remove);
            destroying.Clear();
            touching.Clear();
            Time.timeScale = 1;
            Application.quitting = false;
            buildList = scenes;
            buildScene = build;
            Open(scene);
        }

        static void Open(string scene)
        {
            loading = null;
            activeScene = new Scene { name = scene, buildIndex = Array.IndexOf(buildList, scene) };
            buildScene(scene);
        }

        internal static List<T> Live<T>()
        {
            return objects.SelectMany(o => o.components).OfType<T>().ToList();
        }

        internal static void Frame()
        {
            foreach(MonoBehaviour script in Live<MonoBehaviour>().Where(s => !s.awake))
            {
                script.awake = true;
                Send(script, "Awake");
            }
            foreach(MonoBehaviour script in Live<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            if(Input.GetMouseButtonDown(0))
            {
                Vector3 point = (Input.mousePosition - new Vector3(Screen.width / 2f, Screen.height / 2f)) * (1 / pixelsPerUnit);
                CircleCollider2D under = Live<CircleCollider2D>().FirstOrDefault(c => Distance(c.transform.position, point) <= c.worldRadius);
                if(under != null)
                {
                    Send(under.gameObject, "OnMouseDown");
                }
            }
            // Every script gets Update, enabled or not, unlike Unity, which skips disabled
            // behaviours.
            Live<MonoBehaviour>().ForEach(s => Send(s, "Update"));
            Triggers();
            Live<MonoBehaviour>().ForEach(s => s.RunCoroutines());

            destroying.ForEach(Remove);
            destroying.Clear();
            if(loading != null)
            {
                objects.Where(o => !Kept(o)).ToList().ForEach(Remove);
                Open(loading);
            }
            Input.button = -1;
            Input.key = false;
        }

        // OnTriggerEnter2D goes to both objects of each pair of circles that begin to overlap.
        static void Triggers()
        {
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            List<CircleCollider2D> colliders = Live<CircleCollider2D>();
            for(int i = 0; i < colliders.Count; i++)
            {
                for(int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    // Any two overlapping circles count, with no need for a Rigidbody2D or
                    // isTrigger as in Unity, and OnTriggerExit2D is never sent.
                    if(Distance(a.transform.position, b.transform.position) > a.worldRadius + b.worldRadius)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if(!touching.Contains((a, b)))
                    {
                        Send(a.gameObject, "OnTriggerEnter2D", b);
                        Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                }
            }
            touching = now;
        }

        internal static float Distance(Vector3 a, Vector3 b)
        {
            return MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        static bool Kept(GameObject o)
        {
            return o.kept || (!(o.transform.parent is null) && Kept(o.transform.parent.gameObject));
        }

        static void Remove(GameObject o)
        {
            objects.Where(child => child.transform.parent == o.transform).ToList().ForEach(Remove);
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            objects.Remove(o);
        }

        static void Send(GameObject target, string message, object argument = null)
        {
            target.components.OfType<MonoBehaviour>().ToList().ForEach(s => Send(s, message, argument));
        }

        // Messages are found by name, public or private; an exception is logged and the frame goes on.
        static void Send(MonoBehaviour script, string message, object argument = null)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch(TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        // Every frame is 1/60 s.
        public static float deltaTime => timeScale / 60;
    }

    public static class Input
    {
        // The mouse button pressed this frame, or -1; key is any key pressed this frame.
        internal static int button = -1;
        internal static bool key;
        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKeyDown => key || button >= 0;

        public static bool GetMouseButtonDown(int mouseButton)
        {
            return button == mouseButton;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, where Unity reports the window's size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Stars");
        internal static bool quitting;

        public static string persistentDataPath
        {
            // Unity's persistentDataPath has no setter; this one moves the settings file and drops
            // the prefs already loaded.
            get { return Directory.CreateDirectory(dataPath).FullName; }
            set { dataPath = value; PlayerPrefs.prefs = null; }
        }

        public static void Quit()
        {
            // Only sets the flag that stops Program's loop, whereas Unity's Quit closes the
            // player.
            quitting = true;
        }
    }

    // Kept as JSON in persistentDataPath, written at every change.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, float> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, float> Prefs => prefs ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, float>>(File.ReadAllText(FilePath)) : new Dictionary<string, float>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => (int)GetFloat(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out float value) ? value : defaultValue;
        /// <summary>
        /// Ints are kept as floats, so those beyond 2^24 lose precision, unlike Unity, which stores
        /// ints as ints.
        /// </summary>
        public static void SetInt(string key, int value) => SetFloat(key, value);

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }

    // Public fields only.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json also writes public properties, which Unity's JsonUtility skips, and
        /// ignores private [SerializeField] fields, which JsonUtility writes.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), fields);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, fields);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    // A load happens at the end of the frame: until then the old scene stays active.
    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.activeScene;
        public static void LoadScene(string sceneName) => Engine.loading = sceneName;
        public static void LoadScene(int sceneBuildIndex) => LoadScene(Engine.buildList[sceneBuildIndex]);
        /// <summary>
        /// Returns no AsyncOperation, unlike Unity, and loads just as LoadScene does.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => LoadScene(sceneName);
        public static void LoadSceneAsync(int sceneBuildIndex) => LoadScene(sceneBuildIndex);
    }
}
