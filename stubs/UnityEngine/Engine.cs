// Stand-in for the Unity engine: the frame loop, messages, coroutines and scene loading that the
// host drives. Scenes and prefabs are registered by the host as code that builds them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        public static int frame;

        internal static bool building;
        internal static float time;
        private static string pendingScene;
        private static readonly List<Routine> routines = new List<Routine>();

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
        }

        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            // Physics steps once per frame here, unlike Unity, which steps it on a fixed timestep
            // that may run several times or not at all in one frame.
            Physics2D.Step();
            for (int i = 0; i < objects.Count; i++)
            {
                foreach (MonoBehaviour b in Live(objects[i]))
                {
                    if (!b.started)
                    {
                        b.started = true;
                        b.Send("Start");
                    }
                }
            }
            for (int i = 0; i < objects.Count; i++)
            {
                foreach (MonoBehaviour b in Live(objects[i]))
                {
                    b.Send("Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.frame < frame && routines.Contains(r))
                {
                    Resume(r);
                }
            }
            if (pendingScene != null)
            {
                Load();
            }
        }

        // Runs frames for the given seconds of unscaled time.
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds && !quit; t += Time.unscaledDeltaTime)
            {
                Frame();
            }
        }

        public static GameObject Find(string name)
        {
            return objects.Find(go => go.name == name);
        }

        private static List<MonoBehaviour> Live(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.enabled)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        internal static void LoadScene(string name)
        {
            pendingScene = name;
        }

        private static void Load()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.transform.root.gameObject.keepOnLoad)
                {
                    go.destroyed = true;
                    objects.Remove(go);
                }
            }
            Action build = scenes[pendingScene];
            pendingScene = null;
            int first = objects.Count;
            building = true;
            build();
            building = false;
            // Activate wakes children with their root, so each scene object is woken once.
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                if (go.transform.parent == null)
                {
                    Activate(go);
                }
            }
        }

        internal static GameObject Build(Func<GameObject> builder)
        {
            bool outer = building;
            building = true;
            GameObject go = builder();
            building = outer;
            return go;
        }

        // Sends Awake and OnEnable to an object and its children that are now active.
        internal static void Activate(GameObject go)
        {
            if (building || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
                b.Send("OnEnable");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Resume(r);
        }

        private static void Resume(Routine r)
        {
            if (!r.owner.gameObject.activeInHierarchy)
            {
                routines.Remove(r);
                return;
            }
            if (r.body.Current is WaitForSeconds w && time < w.until
                || r.body.Current is CustomYieldInstruction c && c.keepWaiting)
            {
                return;
            }
            r.frame = frame;
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
            }
            else if (r.body.Current is WaitForSeconds s)
            {
                s.until = time + s.seconds;
            }
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        internal float until;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float unscaledDeltaTime
        {
            // A fixed step of 1/targetFrameRate, or 1/60 when that is unset, unlike Unity, which
            // measures the real time each frame took.
            get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); }
        }

        public static float deltaTime
        {
            get { return unscaledDeltaTime * timeScale; }
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static void Quit()
        {
            // Only sets a flag that the frame loop and the host read, where Unity shuts the
            // running player down.
            Engine.quit = true;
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
        /// Values live in memory only and only ints are kept, unlike Unity, which saves them to
        /// disk across runs.
        /// </summary>
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            return ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                // A prefab comes from the builder registered under the name after the first "/",
                // not from an asset in a Resources folder as in Unity.
                string prefab = path.Substring(path.IndexOf('/') + 1);
                return Engine.prefabs.TryGetValue(prefab, out Func<GameObject> b) ? new GameObject(prefab, b) as T : null;
            }
            string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path));
            string[] files = System.IO.Directory.Exists(dir) ? System.IO.Directory.GetFiles(dir, System.IO.Path.GetFileName(path) + ".*") : new string[0];
            if (files.Length == 0)
            {
                return null;
            }
            if (typeof(T) == typeof(TextAsset))
            {
                return new TextAsset(System.IO.File.ReadAllText(files[0])) as T;
            }
            // Any other type gets an AudioClip carrying only the name, with no sound data.
            return new AudioClip { name = System.IO.Path.GetFileName(path) } as T;
        }
    }

    public class TextAsset : Object
    {
        public readonly string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Returns an empty operation and loads at the end of the frame like LoadScene, unlike
            // Unity, whose operation reports progress and completion.
            Engine.LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}
