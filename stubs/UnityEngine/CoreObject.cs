// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour:
// objects and their components, Unity's messages by reflection, activation, destruction at the
// end of the frame (a destroyed object equals null) and Instantiate's Unity-style cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = string.Empty;
        internal bool IsDestroyed;

        public virtual string name { get => objectName; set => objectName = value ?? string.Empty; }

        public int GetInstanceID() => instanceId;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.IsDestroyed;
            bool bNull = (object)b == null || b.IsDestroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other)
        {
            if (other == null)
                return IsDestroyed;
            return other is Object o && this == o;
        }

        public override int GetHashCode() => instanceId;

        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null)
                return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.IsDestroyed)
                return;
            // A Transform is silently left alone here, where Unity refuses to destroy it and logs
            // an error. An Object that is neither a GameObject nor a Component is only flagged
            // destroyed.
            if (obj is GameObject go)
                go.DestroyHierarchy();
            else if (obj is Component c && !(c is Transform))
                c.gameObject.RemoveComponent(c);
            else if (!(obj is Component))
                obj.IsDestroyed = true;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original);

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }
    }

    public class GameObject : Object
    {
        static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        // Every component of type T on a live object, active or not, in the order the objects
        // were made: the engine and the physics and renderer stand-ins look here.
        internal static List<T> AllComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject go in all)
                foreach (Component c in go.components)
                    if (c is T t)
                        list.Add(t);
            return list;
        }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
            all.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here, unlike Unity, which rejects a tag that is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (IsDestroyed || !active)
                    return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || IsDestroyed)
                return;
            bool was = activeInHierarchy;
            active = value;
            RefreshActivation(was);
        }

        internal void RefreshActivation(bool wasActive)
        {
            bool now = activeInHierarchy;
            if (now && !wasActive)
                Activate();
            else if (!now && wasActive)
                Deactivate();
        }

        // Awake, then OnEnable, component by component, then the children: as Unity does when an
        // object becomes active in the hierarchy.
        internal void Activate()
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && !b.IsDestroyed && activeInHierarchy)
                {
                    b.Wake();
                    if (b.enabled)
                        b.CallEnable();
                }
            }
            foreach (Transform child in transform.ChildrenSnapshot())
                child.gameObject.Activate();
        }

        void Deactivate()
        {
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b)
                {
                    b.CallDisable();
                    if (b is MonoBehaviour mb)
                        mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in transform.ChildrenSnapshot())
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.Deactivate();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is Transform t)
            {
                transform.ReplaceWith(t);
                components[0] = t;
                return t;
            }
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy)
            {
                b.Wake();
                if (b.enabled)
                    b.CallEnable();
            }
            return c;
        }

        internal void AddClonedComponent(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
            {
                t.gameObject = this;
                components[0] = t;
            }
            else
                components.Add(c);
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (activeInHierarchy)
                    b.CallDisable();
                if (b is MonoBehaviour mb)
                    mb.StopAllCoroutines();
                if (b.awoken)
                    b.Send("OnDestroy");
            }
            components.Remove(c);
            c.IsDestroyed = true;
        }

        internal void DestroyHierarchy()
        {
            if (IsDestroyed)
                return;
            if (activeInHierarchy)
                Deactivate();
            DestroyTree();
            Transform p = transform.parent;
            if (p != null)
                p.RemoveChild(transform);
        }

        void DestroyTree()
        {
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && b.awoken)
                    b.Send("OnDestroy");
            }
            foreach (Transform child in transform.ChildrenSnapshot())
                child.gameObject.DestroyTree();
            foreach (Component c in components)
                c.IsDestroyed = true;
            IsDestroyed = true;
            all.Remove(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.IsDestroyed)
                    return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.IsDestroyed)
                    list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transform.ChildrenSnapshot())
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        /// <summary>
        /// Every ancestor is searched whether active or not; Unity's GetComponentInParent without
        /// includeInactive skips inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        /// <summary>
        /// Matches the whole name only; Unity's Find also accepts a hierarchy path with names
        /// separated by slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in all)
            {
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        internal void SendMessageToAll(string method, object arg)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && !b.IsDestroyed)
                    b.Send(method, arg);
            }
        }

        // The root objects, in the order they were made.
        internal static List<GameObject> Roots() => all.FindAll(go => go.transform.parent == null);

        internal static void DestroyAll()
        {
            foreach (GameObject go in Roots())
            {
                if (!go.IsDestroyed)
                    go.DestroyHierarchy();
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform => owner.transform;

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set
            {
                if (owner != null)
                    owner.name = value;
                else
                    base.name = value;
            }
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponents<T>() => owner.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        bool enabledValue = true;
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                if (owner == null || !owner.activeInHierarchy || !awoken)
                    return;
                if (value)
                    CallEnable();
                else
                    CallDisable();
            }
        }

        public bool isActiveAndEnabled => enabledValue && owner != null && owner.activeInHierarchy;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
        }

        internal void CallEnable()
        {
            if (!onEnableCalled && !IsDestroyed)
            {
                onEnableCalled = true;
                Send("OnEnable");
            }
        }

        internal void CallDisable()
        {
            if (onEnableCalled)
            {
                onEnableCalled = false;
                Send("OnDisable");
            }
        }

        internal void Send(string method, object arg = null)
        {
            MethodInfo m = FindMessage(GetType(), method);
            if (m == null)
                return;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        static MethodInfo FindMessage(Type type, string method)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, method), out MethodInfo found))
                    return found;
                for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                        {
                            found = m;
                            break;
                        }
                    }
                    if (found != null)
                        break;
                }
                messages[(type, method)] = found;
                return found;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            c.Resume();
            if (!c.done)
                Engine.AddCoroutine(c);
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.methodName == methodName)
                    c.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.routine == routine)
                    c.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
                c.Stop();
        }
    }

    // Instantiate: clones a hierarchy and copies fields the way Unity's serializer does.
    static class Cloner
    {
        static readonly Assembly stubs = typeof(Cloner).Assembly;
        static readonly object Skip = new object();

        internal static Object Clone(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
            // An Object that is neither a GameObject nor a Component comes back as itself rather
            // than a copy, unlike Unity, which also clones such objects, ScriptableObjects for
            // example.
            if (source == null)
                return original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneObject(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, from.GetType(), map);
                    if (from is Behaviour b)
                        ((Behaviour)pair.Value).enabled = b.enabled;
                }
            }
            clone.transform.position = source.transform.position;
            clone.transform.rotation = source.transform.rotation;
            clone.Activate();
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            map[source] = go;
            go.layer = source.layer;
            go.tag = source.tag;
            if (!source.activeSelf)
                go.SetActive(false);
            Transform st = source.transform;
            Transform t = (Transform)Activator.CreateInstance(st.GetType(), true);
            t.CopyLocal(st);
            go.AddClonedComponent(t);
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.IsDestroyed)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AddClonedComponent(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.ChildrenSnapshot())
            {
                GameObject childClone = CloneObject(child.gameObject, map);
                childClone.transform.SetParentLocal(t);
            }
            return go;
        }

        static bool IsCoreType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
            {
                bool stubType = t.Assembly == stubs;
                bool everything = stubType && typeof(Component).IsAssignableFrom(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized)
                        continue;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    bool isDelegate = typeof(Delegate).IsAssignableFrom(f.FieldType);
                    if (!everything && (!serialized || (isDelegate && !stubType)))
                        continue;
                    object value = CopyValue(f.GetValue(from), map);
                    if (value != Skip)
                        f.SetValue(to, value);
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null stays null in the clone, whereas Unity's serializer gives a null field of a
            // custom serializable class a new instance.
            if (value == null)
                return null;
            if (value is Object uo)
                return map.TryGetValue(uo, out Object mapped) ? mapped : uo;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType)
                return value;
            if (value is Delegate d)
                return CopyDelegate(d, map);
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object v = CopyValue(array.GetValue(i), map);
                    if (v == Skip)
                        return Skip;
                    copy.SetValue(v, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object v = CopyValue(item, map);
                    if (v == Skip)
                        return Skip;
                    list.Add(v);
                }
                return list;
            }
            if (type.IsSerializable && !(value is IEnumerable))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, type, map);
                return copy;
            }
            return Skip;
        }

        static Delegate CopyDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate copy = part;
                if (part.Target is Object target && map.TryGetValue(target, out Object mapped))
                    copy = Delegate.CreateDelegate(part.GetType(), mapped, part.Method);
                result = Delegate.Combine(result, copy);
            }
            return result;
        }
    }
}
