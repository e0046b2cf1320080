// Stand-in for the game engine's player loop, time, coroutines and scene loading. The start
// registers each scene's content with Engine and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
        public static int frameCount;
        /// <summary>
        /// Inside FixedUpdate this still gives the frame's time, whereas Unity returns the
        /// fixed-step time there.
        /// </summary>
        public static float time => (float)Engine.now;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double until;
        internal int frame;
    }

    /// <summary>
    /// The stand-in's own driver. A frame runs Start on new behaviours, FixedUpdate every 0.02 s
    /// of scaled time, Update, then the coroutines that are due; at its end come the destructions
    /// and the scene load that it asked for.
    /// </summary>
    public static class Engine
    {
        public const float Step = 0.02f;
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static string nextScene;
        internal static double now;
        static double fixedLag;
        static bool building;
        static List<GameObject> born = new List<GameObject>();
        static List<Coroutine> routines = new List<Coroutine>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void Register(string scene, Action build) => scenes[scene] = build;

        /// <summary>
        /// A fresh world: no objects, time at 0, nothing saved, no axis held, the same random
        /// sequence.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Kill(go);
            }
            doomed.Clear();
            routines.Clear();
            nextScene = null;
            SceneManager.sceneLoaded = null;
            now = fixedLag = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            PlayerPrefs.values.Clear();
            CrossPlatformInputManager.axes.Clear();
            Advertisement.initialized = false;
            // The fixed seed repeats the same random sequence after every reset, whereas Unity
            // seeds its generator differently on each run.
            Random.source = new System.Random(1);
        }

        /// <summary>
        /// Makes go an asset: in no scene, never updated nor hit, kept across loads.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                Prefab(child.gameObject);
            }
            return go;
        }

        internal static void Born(GameObject go)
        {
            objects.Add(go);
            if (building)
            {
                born.Add(go);
            }
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = Step;
            float delta = Time.deltaTime = Step * Time.timeScale;
            now += delta;
            foreach (MonoBehaviour b in Live(false))
            {
                b.started = true;
                Call(b, "Start");
            }
            for (fixedLag += delta; fixedLag >= Time.fixedDeltaTime - 1e-5; fixedLag -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Live(true))
                {
                    Call(b, "FixedUpdate");
                }
            }
            Time.deltaTime = delta;
            foreach (MonoBehaviour b in Live(true))
            {
                Call(b, "Update");
            }
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(c);
                }
                else if (Time.frameCount > c.frame && now >= c.until - 1e-6)
                {
                    Advance(c);
                }
            }
            Flush();
        }

        /// <summary>
        /// Carries out the destructions, then the scene load, that are waiting.
        /// </summary>
        public static void Flush()
        {
            while (doomed.Count > 0 || nextScene != null)
            {
                Object[] list = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in list)
                {
                    if (o is GameObject go)
                    {
                        Kill(go);
                    }
                    else if (o is Component c)
                    {
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                    }
                }
                if (nextScene != null)
                {
                    string name = nextScene;
                    nextScene = null;
                    // A scene name that was never registered throws KeyNotFoundException in Load,
                    // whereas Unity logs an error that the scene cannot be loaded.
                    Load(name);
                }
            }
        }

        static void Load(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.kept && go.transform.parent is null)
                {
                    Kill(go);
                }
            }
            born.Clear();
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject go in born.ToArray())
            {
                if (!go.asset && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        Wake(c, true);
                    }
                }
            }
            SceneManager.sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        static MonoBehaviour[] Live(bool started) => objects.Where(go => go.activeInHierarchy)
            .SelectMany(go => go.components.OfType<MonoBehaviour>())
            .Where(b => b.enabled && b.awoken && b.started == started).ToArray();

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                if (m?.Invoke(b, null) is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                // The exception leaves Frame and skips the rest of the frame, whereas Unity logs
                // an exception thrown by a message and goes on with the other behaviours.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Wake(Component c, bool on)
        {
            if (building || !(c is MonoBehaviour b))
            {
                return;
            }
            if (on && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && b.awoken)
            {
                Call(b, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Activate(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
            {
                Wake(c, on);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject, on);
                }
            }
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                Activate(go, false);
            }
            Mark(go);
            go.transform.parent?.children.Remove(go.transform);
        }

        static void Mark(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                Mark(child.gameObject);
            }
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            if (!c.routine.MoveNext())
            {
                routines.Remove(c);
            }
            else
            {
                c.until = now + (c.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            }
        }

        /// <summary>
        /// Copies the whole hierarchy; fields that point inside the prefab point at the copy's own
        /// parts. Awake and OnEnable run once the copy is complete.
        /// </summary>
        internal static GameObject Copy(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject go = Clone(prefab, null, map);
            foreach (Object o in map.Values)
            {
                for (Type type = o.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                           BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(o) is Object value && map.TryGetValue(value, out Object copy))
                        {
                            f.SetValue(o, copy);
                        }
                    }
                }
            }
            go.transform.localPosition = position;
            go.transform.localRotation = rotation;
            if (go.activeSelf)
            {
                Activate(go, true);
            }
            return go;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = (GameObject)original.Clone();
            go.asset = go.kept = false;
            go.components = new List<Component>();
            map[original] = go;
            objects.Add(go);
            foreach (Component c in original.components)
            {
                Component copy = (Component)c.Clone();
                copy.gameObject = go;
                map[c] = copy;
                go.components.Add(copy);
                if (copy is MonoBehaviour b)
                {
                    b.awoken = b.started = false;
                }
            }
            Transform t = (Transform)map[original.transform];
            t.children = new List<Transform>();
            t.parent = null;
            t.SetParent(parent);
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, t, map);
            }
            return go;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Takes effect at the end of the current frame or command.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
    }
}
