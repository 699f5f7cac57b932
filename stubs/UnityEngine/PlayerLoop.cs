// Stand-in for the Unity engine, not the engine: the scene's objects and the player loop that calls the scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Frames of 1/60 s. FixedUpdate runs once per 0.02 s of play time, then Update, then the
    /// invokes that are due. Awake comes when an object is first active, and Start before a
    /// behaviour's first Update or FixedUpdate.
    /// </summary>
    public static class PlayerLoop
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public System.Reflection.MethodInfo method;
            public double due;
            public float repeatRate;
            public bool cancelled;
        }

        const float frameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly Dictionary<string, List<GameObject>> tags = new Dictionary<string, List<GameObject>>();
        static readonly List<MonoBehaviour> updates = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> fixedUpdates = new List<MonoBehaviour>();
        static readonly List<AudioSource> audioSources = new List<AudioSource>();
        internal static double time;
        static double fixedTime;

        /// <summary>A prefab: kept out of the scene, so it never runs and Find never sees it; its copies do.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>Plays frames until Application.Quit or until the play time reaches the given seconds.</summary>
        public static void Run(float seconds, Action afterFrame)
        {
            while (!Application.quitting && time < seconds)
            {
                Frame();
                afterFrame();
            }
        }

        public static void Frame()
        {
            StartPending();
            float step = frameTime * Time.timeScale;
            time += step;
            Time.time = (float)time;
            Input.Refresh(time, step);
            foreach (AudioSource source in audioSources)
            {
                if (source.isPlaying)
                {
                    source.time += frameTime;
                }
            }
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Call(fixedUpdates, b => b.fixedUpdate);
            }
            Time.deltaTime = step;
            Call(updates, b => b.update);
            foreach (Invocation invocation in invocations.ToArray())
            {
                if (!invocation.cancelled && invocation.due <= time)
                {
                    invocation.method.Invoke(invocation.target, null);
                    invocation.due += invocation.repeatRate;
                    if (invocation.repeatRate <= 0)
                    {
                        invocations.Remove(invocation);
                    }
                }
            }
        }

        static void Call(List<MonoBehaviour> behaviours, Func<MonoBehaviour, Action> message)
        {
            StartPending();
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    message(b)();
                }
            }
        }

        /// <summary>Awake for each newly active behaviour, then Start for the enabled ones.</summary>
        static void StartPending()
        {
            while (pending.Count > 0)
            {
                MonoBehaviour[] batch = pending.ToArray();
                pending.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    if (!b.awoken && b.gameObject.inScene && b.gameObject.activeInHierarchy)
                    {
                        b.awoken = true;
                        b.awake?.Invoke();
                    }
                }
                foreach (MonoBehaviour b in batch)
                {
                    if (b.awoken && !b.started && b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy)
                    {
                        b.started = true;
                        b.start?.Invoke();
                    }
                }
            }
        }

        internal static void Register(Component component)
        {
            if (component is AudioSource source)
            {
                audioSources.Add(source);
            }
            if (component is MonoBehaviour b)
            {
                b.Bind();
                if (b.update != null)
                {
                    updates.Add(b);
                }
                if (b.fixedUpdate != null)
                {
                    fixedUpdates.Add(b);
                }
                pending.Add(b);
            }
        }

        internal static void Unregister(Component component)
        {
            if (component is AudioSource source)
            {
                audioSources.Remove(source);
            }
            if (component is MonoBehaviour b)
            {
                updates.Remove(b);
                fixedUpdates.Remove(b);
            }
        }

        /// <summary>An object that has just become active in the hierarchy: its behaviours and its children's wake and start.</summary>
        internal static void Activated(GameObject gameObject)
        {
            if (!gameObject.inScene || !gameObject.activeSelf)
            {
                return;
            }
            foreach (Component component in gameObject.components)
            {
                if (component is MonoBehaviour b && !b.started)
                {
                    pending.Add(b);
                }
            }
            foreach (Transform child in gameObject.transform.children)
            {
                Activated(child.gameObject);
            }
        }

        internal static List<GameObject> Tagged(string tag) => tags.TryGetValue(tag, out List<GameObject> list) ? list : new List<GameObject>();

        internal static void Tag(GameObject gameObject)
        {
            if (!tags.ContainsKey(gameObject.tag))
            {
                tags[gameObject.tag] = new List<GameObject>();
            }
            tags[gameObject.tag].Add(gameObject);
        }

        internal static void Untag(GameObject gameObject)
        {
            if (gameObject.inScene)
            {
                Tagged(gameObject.tag).Remove(gameObject);
            }
        }
    }

    public static class Time
    {
        /// <summary>The frame's time step; inside FixedUpdate, the fixed step.</summary>
        public static float deltaTime { get; internal set; }

        public static float fixedDeltaTime = 0.02f;

        public static float timeScale = 1f;

        /// <summary>Play time in seconds at the start of this frame.</summary>
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode
    {
        Escape = 27,
        F = 102,
        S = 115,
    }

    /// <summary>No keyboard: key presses are scripted by play time.</summary>
    public static class Input
    {
        static readonly List<(KeyCode key, float from, float to)> holds = new List<(KeyCode, float, float)>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>Holds the key from one play time to another; a hold with from equal to to is one press of one frame.</summary>
        public static void Hold(KeyCode key, float from, float to) => holds.Add((key, from, to));

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        internal static void Refresh(double time, double step)
        {
            var now = new HashSet<KeyCode>();
            foreach ((KeyCode key, float from, float to) in holds)
            {
                if (from <= time && (time < to || time - step < from))
                {
                    now.Add(key);
                }
            }
            pressed.Clear();
            pressed.UnionWith(now);
            pressed.ExceptWith(held);
            held = now;
        }
    }

    public static class Application
    {
        internal static bool quitting;

        /// <summary>Ends the player loop's run.</summary>
        public static void Quit() => quitting = true;
    }
}
