// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject): written from what the scripts call, it runs them as
// the engine does. EngineHost drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;
        int instanceId;
        string objectName;
        internal bool destroyed;
        internal bool destroyPending;

        public string name
        {
            get => this is Component c ? c.gameObject.objectName : objectName;
            set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
        }

        public int GetInstanceID() => instanceId != 0 ? instanceId : (instanceId = ++lastInstanceId);

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => GetInstanceID();

        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => EngineHost.Destroy(obj);

        /// <summary>Clones a GameObject's whole hierarchy, or a component's GameObject, into the running scene.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            Transform source = original is GameObject g ? g.transform : ((Component)(Object)original).transform;
            return Clone(original, null, source.position, source.rotation, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Clone(original, parent, position, rotation, true);

        static T Clone<T>(T original, Transform parent, Vector3 position, Quaternion rotation, bool hasParent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopySerializedFields(c, (Component)pair.Value, map);
                }
            }
            if (hasParent && parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = hasParent ? source.transform.localScale : source.transform.lossyScale;
            EngineHost.Wake(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.AddComponentWithoutWaking(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>Copies what the engine serializes (public and [SerializeField] fields), pointing
        /// references inside the cloned hierarchy at their clones.</summary>
        static void CopySerializedFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            object Remap(object v) => v is Object o && map.TryGetValue(o, out Object m) ? m : v;
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabledFlag = b.enabledFlag;
            }
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    if (value is Array array)
                    {
                        var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i)), i);
                        value = copy;
                    }
                    else if (value is IList list && value.GetType().IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list) copy.Add(Remap(item));
                        value = copy;
                    }
                    // Values that are not Objects, arrays or generic lists, such as instances of
                    // plain [Serializable] classes, are assigned by reference here, and so are
                    // such elements in copied arrays and lists. The clone shares them with the
                    // original. Unity serializes these fields on Instantiate and gives the clone
                    // its own copies.
                    f.SetValue(to, Remap(value));
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponentWithoutWaking(typeof(Transform));
            EngineHost.Register(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            activeSelfFlag = value;
            if (value)
            {
                EngineHost.Wake(this);
            }
            else
            {
                EngineHost.StopInactiveCoroutines();
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = AddComponentWithoutWaking(type);
            EngineHost.Wake(this);
            return c;
        }

        /// <summary>Creates a component as the engine does: through its parameterless constructor where it
        /// has one, so field initialisers run, else with no constructor at all.</summary>
        internal Component AddComponentWithoutWaking(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            var c = (Component)(ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type));
            c.gameObject = this;
            if (c is Behaviour b)
            {
                b.enabledFlag = true;
            }
            components.Add(c);
            EngineHost.Register(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>Finds an active object by name, or by path ("Parent/Child").</summary>
        public static GameObject Find(string name) => EngineHost.Find(name, false);

        /// <summary>
        /// Any tag string is accepted here, and one that no object carries yields an empty array.
        /// Unity throws a UnityException for a tag that is not defined in its tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => EngineHost.SceneObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal bool awoken;
        internal bool started;
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag;

        /// <summary>
        /// The setter only changes the flag and calls no OnEnable or OnDisable. Unity calls them
        /// when enabled changes on a component whose GameObject is active.
        /// </summary>
        public bool enabled { get => enabledFlag; set => enabledFlag = value; }

        public bool isActiveAndEnabled => enabledFlag && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutine(routine);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object { }
}
