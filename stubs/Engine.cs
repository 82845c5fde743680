// Stand-in for Unity's player loop, time, input, application, logging, random numbers and scene
// loading: not the engine. The host builds the scenes and calls Engine.Open and Engine.Frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs the open scene: sends Awake, Start, Update and OnDrawGizmos by name, as Unity does.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        private static bool building;

        /// <summary>
        /// Opens a scene at once, dropping the one open and any input left over.
        /// </summary>
        public static void Open(int sceneIndex, bool playing = true)
        {
            Application.isPlaying = playing;
            Application.isEditor = !playing;
            Application.quitRequested = false;
            Input.Clear();
            Load(sceneIndex);
        }

        /// <summary>
        /// One frame: Updates, then tweens, audio and animators, then a scene load, then this
        /// frame's button presses end.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            if (!Application.isPlaying)
                return;

            Time.deltaTime = deltaTime;
            Input.BeginFrame();
            var behaviours = ActiveComponents().OfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b && b.enabled && b.gameObject.activeInHierarchy))
                Send(behaviour, "Update");

            DOTween.Advance(deltaTime);
            foreach (var component in ActiveComponents())
                component.Advance(deltaTime);

            if (SceneManager.pendingScene >= 0)
                Load(SceneManager.pendingScene);
            Input.EndFrame();
        }

        /// <summary>
        /// Calls OnDrawGizmos on the scene's behaviours, in edit mode too, and returns the shapes
        /// they drew.
        /// </summary>
        public static List<string> DrawGizmos()
        {
            Gizmos.shapes.Clear();
            foreach (var behaviour in ActiveComponents().OfType<MonoBehaviour>())
                Send(behaviour, "OnDrawGizmos");
            return Gizmos.shapes;
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return sceneObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToArray();
        }

        /// <summary>
        /// Sends Awake to the behaviours of an active object, and of its children, that have not
        /// had it yet.
        /// </summary>
        internal static void Awake(GameObject gameObject)
        {
            if (!Application.isPlaying || building || !gameObject.activeInHierarchy)
                return;

            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.awoken)
                    continue;
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (var child in gameObject.transform.children.ToArray())
                Awake(child.gameObject);
        }

        /// <summary>
        /// Calls the message by name, private too; an exception is printed and the frame goes on.
        /// </summary>
        private static void Send(MonoBehaviour behaviour, string message)
        {
            var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException exception)
            {
                Console.WriteLine($"{exception.InnerException.GetType().Name}: {exception.InnerException.Message} ({behaviour.GetType().Name}.{message})");
            }
        }

        private static void Load(int sceneIndex)
        {
            SceneManager.pendingScene = -1;
            foreach (var gameObject in sceneObjects.ToArray())
                Object.Destroy(gameObject);

            building = true;
            SceneManager.builders[sceneIndex]();
            building = false;
            foreach (var gameObject in sceneObjects.ToArray())
                Awake(gameObject);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        internal static bool quitRequested;

        public static bool isEditor { get; internal set; }
        public static bool isPlaying { get; internal set; }
        public static string version { get; set; } = "";

        /// <summary>
        /// Set once Quit was called; the host's loop then ends.
        /// </summary>
        public static bool hasQuit => quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    /// <summary>
    /// Axes and buttons as the host sets them; a pressed button is down for one frame.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> pressed = new HashSet<string>();
        private static readonly HashSet<string> down = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out var value) ? value : 0.0f;
        }

        public static bool GetButton(string buttonName)
        {
            return down.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return down.Contains(buttonName);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>
        /// Presses the button in the next frame.
        /// </summary>
        public static void Press(string buttonName)
        {
            pressed.Add(buttonName);
        }

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
        }

        internal static void Clear()
        {
            axes.Clear();
            pressed.Clear();
            down.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogErrorFormat(Object context, string format, params object[] args)
        {
            Console.WriteLine("Error: " + string.Format(format, args));
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// A value from min to max, both included.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (generator.Next(0x1000001) / (float)0x1000000);
        }

        /// <summary>
        /// A value from min to max, max excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static int pendingScene = -1;

        /// <summary>
        /// The host's scene builders by build index; scenes are built in code, not loaded from files.
        /// </summary>
        public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        /// <summary>
        /// Loads the scene at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pendingScene = sceneBuildIndex;
        }
    }
}
