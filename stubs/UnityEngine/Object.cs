// Stand-in for the Unity engine, not the engine: objects, the hierarchy and copying them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// A component passed here is cloned on its own through Object.Copy, whereas Unity clones
        /// the component's whole GameObject and returns the matching component of the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var copy = (T)original.Copy(new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            (copy as GameObject)?.SetInScene(true);
            return copy;
        }

        /// <summary>The copy is placed at the given world position and rotation under the parent.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // Because of this cast, only a GameObject can be passed to this overload, unlike
            // Unity, which also takes components.
            var gameObject = (GameObject)(Object)original;
            var copy = (GameObject)gameObject.Copy(new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            copy.transform.Attach(parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetInScene(parent == null || parent.gameObject.inScene);
            return (T)(Object)copy;
        }

        /// <summary>
        /// Unity removes the object after the current frame; this stub detaches it and takes it out
        /// of the scene at once, and a component passed here is left in place rather than removed.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.Attach(null);
                gameObject.SetInScene(false);
            }
        }

        internal virtual Object Copy(Dictionary<Object, Object> copies) => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;
        string tagName = "Untagged";

        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            SetInScene(inScene);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);

        /// <summary>
        /// Any string is accepted here, whereas Unity throws for a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag
        {
            get => tagName;
            set
            {
                PlayerLoop.Untag(this);
                tagName = value;
                if (inScene)
                {
                    PlayerLoop.Tag(this);
                }
            }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy)
            {
                PlayerLoop.Activated(this);
            }
        }

        /// <summary>A null public List field of the new component starts as an empty list, as the serializer leaves it.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                if (IsList(field.FieldType) && field.GetValue(component) == null)
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            components.Add(component);
            if (inScene)
            {
                PlayerLoop.Register(component);
            }
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>This object and its active descendants, depth first in child order.</summary>
        public T[] GetComponentsInChildren<T>() where T : class
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        internal void Collect<T>(List<T> found) where T : class
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found);
            }
        }

        /// <summary>The first active object in the scene with this name.</summary>
        public static GameObject Find(string name) => PlayerLoop.objects.Find(o => o.name == name && o.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.Tagged(tag).Find(o => o.activeInHierarchy);

        internal void SetInScene(bool value)
        {
            if (inScene != value)
            {
                inScene = value;
                if (value)
                {
                    PlayerLoop.objects.Add(this);
                    PlayerLoop.Tag(this);
                    components.ForEach(PlayerLoop.Register);
                }
                else
                {
                    PlayerLoop.objects.Remove(this);
                    PlayerLoop.Untag(this);
                    components.ForEach(PlayerLoop.Unregister);
                }
                foreach (Transform child in transform.children)
                {
                    child.gameObject.SetInScene(value);
                }
            }
        }

        /// <summary>Copies this object, its children and its components; fields that point inside the copied tree point at the copies.</summary>
        internal override Object Copy(Dictionary<Object, Object> copies)
        {
            GameObject copy = CopyTree(copies);
            foreach (Object component in copies.Values)
            {
                if (component is Component && !(component is Transform))
                {
                    Redirect(component, copies);
                }
            }
            return copy;
        }

        GameObject CopyTree(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name, false) { active = active, tagName = tagName };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components)
            {
                if (component != transform)
                {
                    Component componentCopy = component.CopyComponent();
                    componentCopy.gameObject = copy;
                    copy.components.Add(componentCopy);
                    copies[component] = componentCopy;
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree(copies).transform.Attach(copy.transform);
            }
            return copy;
        }

        static readonly Dictionary<Type, List<FieldInfo>> referenceFields = new Dictionary<Type, List<FieldInfo>>();

        static void Redirect(Object component, Dictionary<Object, Object> copies)
        {
            foreach (FieldInfo field in ReferenceFields(component.GetType()))
            {
                object value = field.GetValue(component);
                if (value is Object reference && copies.TryGetValue(reference, out Object copy))
                {
                    field.SetValue(component, copy);
                }
                else if (value is IList list)
                {
                    var listCopy = (IList)Activator.CreateInstance(field.FieldType);
                    foreach (object item in list)
                    {
                        listCopy.Add(item is Object itemReference && copies.TryGetValue(itemReference, out Object itemCopy) ? itemCopy : item);
                    }
                    field.SetValue(component, listCopy);
                }
            }
        }

        static List<FieldInfo> ReferenceFields(Type type)
        {
            if (!referenceFields.TryGetValue(type, out List<FieldInfo> fields))
            {
                fields = new List<FieldInfo>();
                for (Type t = type; t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (typeof(Object).IsAssignableFrom(field.FieldType) || IsList(field.FieldType))
                        {
                            fields.Add(field);
                        }
                    }
                }
                referenceFields[type] = fields;
            }
            return fields;
        }

        static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class
        {
            T[] found = gameObject.GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        internal virtual Component CopyComponent() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get
            {
                Vector3 p = localPosition;
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    p = t.localRotation * Vector3.Scale(t.localScale, p) + t.localPosition;
                }
                return p;
            }
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>Keeps the world position and rotation, as the engine does by default.</summary>
        public void SetParent(Transform parent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Attach(parent);
            position = worldPosition;
            rotation = worldRotation;
            gameObject.SetInScene(parent == null || parent.gameObject.inScene);
        }

        internal void Attach(Transform parent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }

        Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 p = Quaternion.Inverse(localRotation) * ((parentTransform == null ? world : parentTransform.InverseTransformPoint(world)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
    }
}
