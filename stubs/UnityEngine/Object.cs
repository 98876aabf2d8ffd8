// Stand-in for Unity: Object, GameObject, Component, Behaviour and MonoBehaviour, with Unity's
// lifecycle (Awake, OnEnable, Start, Update, OnDisable) and coroutines, run by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool Alive { get { return !destroyed; } }

        static bool IsNull(Object o) { return (object)o == null || !o.Alive; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object o) { return ReferenceEquals(this, o); }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Copies a GameObject (or a component's GameObject) with its children and components; fields
        /// that point into the copied hierarchy point at the copies. The copy is made at the root.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            PlayerLoop.ActivationChanged(copy, false);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.active = source.active;
            RectTransform from = (RectTransform)source.transform, to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.offsetMaxValue = from.offsetMaxValue;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.go = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in from)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = to;
                to.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                // Every instance field is copied, private and unmarked ones too, and references
                // other than Objects and Object arrays are shared with the original; Unity copies
                // only serialized fields and gives the copy its own lists.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (value is Object o && map.ContainsKey(o))
                    {
                        value = map[o];
                    }
                    else if (value is Object[] array)
                    {
                        var copied = (Object[])array.Clone();
                        for (int i = 0; i < copied.Length; i++)
                        {
                            if ((object)copied[i] != null && map.ContainsKey(copied[i])) copied[i] = map[copied[i]];
                        }
                        value = copied;
                    }
                    f.SetValue(to, value);
                }
            }
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            PlayerLoop.toDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in PlayerLoop.objects.ToArray())
            {
                if (!go.Alive || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is T found) return found;
                }
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            (obj as GameObject ?? ((Component)obj).gameObject).kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        readonly Transform ownTransform;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new RectTransform();
            ownTransform.go = this;
            components.Add(ownTransform);
            PlayerLoop.objects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.go = this;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour b) PlayerLoop.Enable(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        }

        /// <summary>Itself first, then its children depth first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children are collected too; Unity's GetComponentsInChildren without
            // includeInactive skips them.
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            foreach (Component c in go.components)
            {
                if (c is T t) found.Add(t);
            }
            foreach (Transform child in go.transform) Collect(child.gameObject, found);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            PlayerLoop.ActivationChanged(this, was);
        }

        /// <summary>Calls the method of that name on every behaviour of this object, as Unity's
        /// animation events do.</summary>
        public void SendMessage(string methodName)
        {
            // Only methods without parameters are found, and a name no behaviour has is ignored;
            // Unity's default SendMessage logs an error when nothing receives it.
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b) b.Call(methodName);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        public override string name { get { return go.name; } set { go.name = value; } }

        internal override bool Alive { get { return !destroyed && !go.destroyed; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// enabled is a plain field here, so setting it runs neither OnEnable nor OnDisable, as
        /// Unity's property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal int enabledFrame;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Finds a message such as Start on the class or a base class, public or not, and
        /// runs it; an IEnumerator result runs as a coroutine.</summary>
        internal void Call(string methodName)
        {
            var key = (GetType(), methodName);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m == null) return;
            object result;
            try
            {
                result = m.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a message reaches the caller, such as PlayerLoop.Run, and ends
                // the frame there; Unity logs it and goes on.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator routine) StartCoroutine(routine);
        }

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Nothing checks that the object is active; Unity refuses to start a coroutine on an
            // inactive object.
            var c = new Coroutine { routine = routine, owner = this };
            routines.Add(c);
            PlayerLoop.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Finish();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in routines.ToArray()) c.Finish();
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object waitFor;
        internal int frame;
        internal double until;

        internal void Finish()
        {
            done = true;
            owner.routines.Remove(this);
        }
    }
}
