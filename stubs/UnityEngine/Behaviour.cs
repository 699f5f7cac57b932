// Stand-in for the Unity engine, not the engine: behaviours, the scripts' base class, and the components that the scene uses.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value && !isEnabled && gameObject.inScene && this is MonoBehaviour script)
                {
                    PlayerLoop.pending.Add(script);
                }
                isEnabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal Action awake;
        internal Action start;
        internal Action update;
        internal Action fixedUpdate;

        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

        /// <summary>Binds the engine messages that this script declares, private ones too.</summary>
        internal void Bind()
        {
            Type type = GetType();
            if (!messages.TryGetValue(type, out MethodInfo[] methods))
            {
                methods = Array.ConvertAll(new[] { "Awake", "Start", "Update", "FixedUpdate" }, Method);
                messages[type] = methods;
            }
            awake = Message(methods[0]);
            start = Message(methods[1]);
            update = Message(methods[2]);
            fixedUpdate = Message(methods[3]);
        }

        Action Message(MethodInfo method) => method == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), this, method);

        MethodInfo Method(string name)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        /// <summary>A repeat rate of 0 calls the method once.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.invocations.Add(new PlayerLoop.Invocation
            {
                target = this,
                method = Method(methodName),
                due = PlayerLoop.time + time,
                repeatRate = repeatRate,
            });
        }

        public void CancelInvoke(string methodName)
        {
            foreach (PlayerLoop.Invocation invocation in PlayerLoop.invocations)
            {
                if (invocation.target == this && invocation.method.Name == methodName)
                {
                    invocation.cancelled = true;
                }
            }
            PlayerLoop.invocations.RemoveAll(i => i.cancelled);
        }

        internal override Component CopyComponent()
        {
            var copy = (MonoBehaviour)base.CopyComponent();
            copy.awoken = false;
            copy.started = false;
            copy.awake = copy.start = copy.update = copy.fixedUpdate = null;
            return copy;
        }
    }

    /// <summary>
    /// Unity's Material can only be built from a shader or another material; this one has a
    /// parameterless constructor and holds just a colour, which is what lets DemoScene build
    /// materials with an object initializer.
    /// </summary>
    public class Material : Object
    {
        public Color color;
    }

    public class Renderer : Component
    {
        Material assigned;
        bool ownCopy;

        /// <summary>The first read hands this renderer its own copy of the assigned material, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (!ownCopy && assigned != null)
                {
                    assigned = Instantiate(assigned);
                    ownCopy = true;
                }
                return assigned;
            }
            set
            {
                assigned = value;
                ownCopy = false;
            }
        }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where sharedMaterial can also be assigned.
        /// </summary>
        public Material sharedMaterial => assigned;

        internal override Component CopyComponent()
        {
            var copy = (Renderer)base.CopyComponent();
            copy.ownCopy = false;
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public Color color;
    }

    /// <summary>Plays no sound: its time runs on with the frames while it is playing.</summary>
    public class AudioSource : Behaviour
    {
        public float time;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }
}
