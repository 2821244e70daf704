// Stand-in for Unity's object model: Object (fake null, Destroy, Instantiate), Component, Behaviour,
// MonoBehaviour (coroutines, Invoke) and GameObject, with the attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool _destroyed;
        internal readonly int _order = Engine.NextOrder++;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Only the short type name is used here; Unity's ToString gives the full type name, for
        /// example a Transform prints as its name followed by (UnityEngine.Transform).
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyObject(Object obj) => Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go._components)
                {
                    if (type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = Cloner.Clone(source);
            return (T)map[original];
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        /// <summary>
        /// These members keep answering after the component is destroyed; in Unity, reading
        /// gameObject or transform of a destroyed component throws MissingReferenceException.
        /// </summary>
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public string tag => _gameObject.tag;

        public override string name
        {
            get => _gameObject.name;
            set => _gameObject.name = value;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && _gameObject != null) mb.RefreshEnabled();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _onEnabled;
        [NonSerialized] internal bool _started;

        internal void RefreshEnabled()
        {
            bool on = _gameObject.activeInHierarchy && enabled;
            if (_gameObject.activeInHierarchy && !_awoken)
            {
                _awoken = true;
                Engine.Send(this, "Awake");
            }
            if (on && !_onEnabled)
            {
                _onEnabled = true;
                Engine.Send(this, "OnEnable");
            }
            else if (!on && _onEnabled)
            {
                _onEnabled = false;
                Engine.Send(this, "OnDisable");
            }
        }

        /// <summary>
        /// The routine starts and runs to its first yield even when the GameObject is inactive, and
        /// the frame loop drops it later; Unity logs an error and does not start a coroutine on an
        /// inactive GameObject.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            c.Step();
            if (!c.done) Engine.Coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.Coroutines)
            {
                if (c.owner == this) c.done = true;
            }
        }

        /// <summary>
        /// A name with no matching method is later skipped without a word, because Engine.Send
        /// returns when no method is found; Unity logs an error when an invoked method cannot be
        /// called.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.Invokes.Add(new Engine.InvokeEntry(this, methodName, time, -1));

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.Invokes.Add(new Engine.InvokeEntry(this, methodName, time, repeatRate));

        public void CancelInvoke(string methodName) => Engine.Invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private int _frame;
        private float _until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        internal bool Ready()
        {
            switch (_wait)
            {
                case WaitForSeconds _: return Time.time >= _until - 1e-5f;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.done;
                // Every other yielded value, null included, resumes in the next frame after
                // Update; Unity resumes WaitForEndOfFrame after rendering and WaitForFixedUpdate
                // after the physics step, while here both count as a one-frame wait.
                default: return Time.frameCount > _frame;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _wait = current;
                _frame = Time.frameCount;
                if (current is WaitForSeconds w) _until = Time.time + w.seconds;
                return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;
        internal bool _dontDestroy;
        internal bool _isAsset;

        /// <summary>
        /// Any string can be assigned here; Unity throws when a tag that is not defined in the
        /// project is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            _isAsset = EngineHost.BuildingPrefab;
            AttachTransform(new Transform());
            if (register) Engine.Objects.Add(this);
        }

        internal void AttachTransform(Transform t)
        {
            t._gameObject = this;
            if (_components.Count == 0) _components.Add(t);
            else _components[0] = t;
        }

        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || _isAsset || !_activeSelf) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        internal void SetActiveSilently(bool value) => _activeSelf = value;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Engine.RefreshActive(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in Engine.Hierarchy(this))
            {
                if (!go.activeInHierarchy) continue;
                T t = go.GetComponent<T>();
                if (t != null) return t;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Engine.Hierarchy(this).Where(g => g == this || g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (!(transform is RectTransform) && type == typeof(RectTransform))
                {
                    Transform old = transform;
                    RectTransform rt = new RectTransform();
                    rt.CopyFrom(old);
                    rt._parent = old._parent;
                    if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
                    rt._children.AddRange(old._children);
                    foreach (Transform child in old._children) child._parent = rt;
                    AttachTransform(rt);
                }
                return transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (!_components.Any(c => req.requiredComponent.IsInstanceOfType(c))) AddComponent(req.requiredComponent);
            }
            Component comp = (Component)Activator.CreateInstance(type, true);
            comp._gameObject = this;
            _components.Add(comp);
            if (comp is MonoBehaviour mb) mb.RefreshEnabled();
            return comp;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains('/'))
                {
                    string path = name.TrimStart('/');
                    string first = path.Split('/')[0];
                    if (go.transform.parent == null && go.name == first)
                    {
                        Transform t = path.Length == first.Length ? go.transform : go.transform.Find(path.Substring(first.Length + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                else if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type requiredComponent;

        public RequireComponent(Type requiredComponent) => this.requiredComponent = requiredComponent;
    }

    /// <summary>Copies a GameObject hierarchy the way Instantiate does: serialized fields are copied and
    /// references into the copied hierarchy point at the copies.</summary>
    internal static class Cloner
    {
        internal static Dictionary<Object, Object> Clone(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject root = Copy(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            root.transform.localScale = source.transform.localScale;
            root.transform.position = source.transform.position;
            root.transform.rotation = source.transform.rotation;
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map);
            }
            Engine.RefreshActive(root);
            return map;
        }

        private static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map,
            List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(src.name, true);
            go._isAsset = false;
            go.SetActiveSilently(src.activeSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            if (src.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            go.transform.CopyFrom(src.transform);
            if (parent != null) go.transform.AttachTo(parent);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src._components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                go._components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            for (int i = 0; i < src.transform.childCount; i++)
            {
                Copy(src.transform.GetChild(i).gameObject, go.transform, map, pairs);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType.Name.StartsWith("Dictionary")) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(Remap(item, map));
                    return newList;
                // Plain class instances fall through here and are shared by reference with the
                // original; Unity's serialization gives the copy new instances of [Serializable]
                // class fields and leaves fields of non-serializable classes unset.
                default:
                    return value;
            }
        }
    }
}
