// Stand-in for the Unity engine, not Unity itself: the frame loop, scenes, time and input that the
// engine plays. It detects no collisions: the host's part delivers those messages by SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host's part: frames, the scenes by name, the held keys and the quit flag.</summary>
    public static class Host
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        public static bool QuitCalled;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(GameObject target, float time)> destroys = new List<(GameObject, float)>();
        internal static string sceneToLoad;
        internal static int frameCount;

        /// <summary>One frame: Awake, bodies, Start and Update, coroutines, Invoke, Destroy, then a scene load.</summary>
        public static void Frame(float step)
        {
            frameCount++;
            Time.unscaledDeltaTime = step;
            Time.unscaledTime += step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Wake();
            // Physics steps at its own fixed rate, as often as scaled time allows.
            for (; Time.fixedTime + Time.fixedDeltaTime <= Time.time; Time.fixedTime += Time.fixedDeltaTime)
                foreach (Rigidbody2D body in Live<Rigidbody2D>(false))
                    body.Step(Time.fixedDeltaTime);
            // Only Start and Update are sent here. Unity also sends FixedUpdate with each physics
            // step and LateUpdate after Update, which this loop never calls.
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>(false).Where(b => b.enabled))
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
                coroutine.Step();
            foreach (var due in invokes.Where(i => Time.time >= i.time).ToArray())
            {
                invokes.Remove(due);
                if (due.owner != null)
                    due.owner.Call(due.method);
            }
            foreach (var due in destroys.Where(d => Time.time >= d.time).ToArray())
            {
                destroys.Remove(due);
                Kill(due.target);
            }
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                foreach (GameObject root in objects.Where(o => o.transform.parent == null && !o.kept).ToArray())
                    Kill(root);
                Scenes[scene]();
                Wake();
            }
        }

        internal static T[] Live<T>(bool includeInactive) =>
            objects.Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

        internal static void Wake()
        {
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>(false).Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
        }

        static void Kill(GameObject target)
        {
            foreach (Transform child in target.transform.children.ToArray())
                Kill(child.gameObject);
            target.transform.parent = null;
            target.destroyed = true;
            target.components.ForEach(c => c.destroyed = true);
            objects.Remove(target);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static float fixedTime;
        /// <summary>
        /// Fixed at 0.02 s and not settable here, unlike Unity's Time.fixedDeltaTime, which a
        /// script may change.
        /// </summary>
        internal static readonly float fixedDeltaTime = 0.02f;
        internal static float unscaledTime;
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    /// <summary>
    /// Only four keys exist in this stub, so a key name Unity knows, such as A or Escape, is
    /// rejected by the start.
    /// </summary>
    public enum KeyCode { Backspace, Tab, Return, Space }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.Held.Contains(key);
    }

    public enum CursorLockMode { None }

    public static class Cursor
    {
        public static bool visible;
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        /// <summary>
        /// Quit only sets a flag that the start's frame loop polls, whereas Unity closes a built
        /// player.
        /// </summary>
        public static void Quit() => Host.QuitCalled = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds the registered scene at the frame's end, after destroying what DontDestroyOnLoad did not keep.</summary>
        public static void LoadScene(string sceneName) => Host.sceneToLoad = sceneName;
    }
}
