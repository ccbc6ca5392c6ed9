// A plain stand-in for the Unity engine API: the frame loop that the host runs, coroutines, time,
// input, screen, the console and the app's data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    // The host's side of the engine: it loads a scene by making objects, marks prefabs and runs frames.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int yieldFrame;
        }

        // Clears everything that a loaded scene left, as a fresh start of the engine does.
        public static void Reset()
        {
            objects.Clear();
            pendingDestroys.Clear();
            routines.Clear();
            Physics2D.Reset();
            PlayerPrefs.Reload();
            Time.time = 0f;
            frame = 0;
            AudioListener.volume = 1f;
            Input.Clear();
        }

        // A prefab is not in the scene: it is not found or updated, only copied.
        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.InPlay)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.enabled && mb.Alive)
                        {
                            list.Add(mb);
                        }
                    }
                }
            }
            return list;
        }

        static void RunFrame()
        {
            // Every Awake of a loaded scene comes before its first Start.
            foreach (MonoBehaviour mb in Behaviours())
            {
                Wake(mb);
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                Begin(mb);
            }
            // FixedUpdate runs exactly once per frame here, whereas Unity calls it as many times
            // as its fixed timestep fits into the frame, which can be zero or several.
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started)
                {
                    Send(mb, "FixedUpdate");
                }
            }
            Physics2D.Step(Time.deltaTime);
            // What the physics step made starts before its first Update.
            foreach (MonoBehaviour mb in Behaviours())
            {
                Begin(mb);
                Send(mb, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner.Alive)
                {
                    routines.Remove(r);
                }
                else if (r.yieldFrame < frame && Ready(r.body.Current))
                {
                    Resume(r);
                }
            }
            foreach (var d in pendingDestroys.ToArray())
            {
                if (d.at <= Time.time)
                {
                    pendingDestroys.Remove(d);
                    Remove(d.obj);
                }
            }
            Input.Clear();
            Time.time += Time.deltaTime;
            frame++;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
        }

        static void Begin(MonoBehaviour mb)
        {
            Wake(mb);
            if (!mb.started && mb.Alive)
            {
                mb.started = true;
                Send(mb, "Start");
            }
        }

        static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                objects.Remove(go);
                go.transform.SetParent(null);
                foreach (Transform child in go.transform.children.ToArray())
                {
                    Remove(child.gameObject);
                }
            }
        }

        static bool Ready(object wait)
        {
            if (wait is WaitForSeconds w)
            {
                return Time.time >= w.until;
            }
            return !(wait is WWW www) || www.isDone;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Resume(r);
        }

        static void Resume(Routine r)
        {
            r.yieldFrame = frame;
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
            }
            else if (r.body.Current is WaitForSeconds w)
            {
                w.until = Time.time + w.seconds;
            }
        }

        // Calls a message method by name, private ones included; returns what it returns.
        internal static object Send(Component target, string message, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds, until;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame advances time by this fixed 0.02 s, while in Unity deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time;
    }

    // The host sets what is pressed for the next frame.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector3 acceleration;
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();

        public static bool GetMouseButtonDown(int button) => mouseButtonsDown.Contains(button);
        /// <summary>
        /// Any name is accepted here and gives false unless the host added it. Unity throws an
        /// ArgumentException for a button that is not set up in its Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

        internal static void Clear()
        {
            mouseButtonsDown.Clear();
            buttonsDown.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, while Unity reports the real screen.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static bool fullScreen = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Draws nothing, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Application
    {
        // A setting: the folder comes from PERSISTENT_DATA_PATH, else "save" in the working folder.
        public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? System.IO.Path.GetFullPath("save");
    }
}
