// Stand-in for the Unity player loop: message dispatch by name, the frame (Start, physics, mouse
// messages, Update, coroutines, Invoke, OnGUI, end-of-frame destroy and scene loads) and scaled time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        private static readonly List<(Object obj, float at)> _destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int NextOrder;
        internal static string PendingScene;
        internal static string ActiveScene = "";
        internal static readonly List<AsyncOperation> Loads = new List<AsyncOperation>();
        private static GameObject _mouseTarget;

        internal sealed class InvokeEntry
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal float at;
            internal readonly float repeat;

            internal InvokeEntry(MonoBehaviour owner, string method, float time, float repeat)
            {
                this.owner = owner;
                this.method = method;
                at = Time.time + time;
                this.repeat = repeat;
            }
        }

        internal static void Reset()
        {
            Objects.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            _destroys.Clear();
            Loads.Clear();
            PendingScene = null;
            ActiveScene = "";
            _mouseTarget = null;
            Physics2D.Reset();
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            }
            _methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message by name; an exception is logged and the frame goes on.</summary>
        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour && !c._destroyed) Send(c, name, args);
            }
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform._children.ToArray())
            {
                foreach (GameObject go in Hierarchy(child.gameObject)) yield return go;
            }
        }

        internal static void RefreshActive(GameObject root)
        {
            foreach (GameObject go in Hierarchy(root).ToList())
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb._destroyed)
                    {
                        mb.RefreshEnabled();
                        if (!go.activeInHierarchy) mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) => _destroys.Add((obj, Time.time + t));

        private static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Hierarchy(go).Reverse())
                {
                    foreach (Component c in g._components.ToArray()) DestroyComponent(c);
                    g._destroyed = true;
                    Objects.Remove(g);
                }
                go.transform.AttachTo(null);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform component is silently ignored here; Unity also keeps the
                // Transform but logs an error saying a Transform can't be destroyed.
                if (c is Transform) return;
                DestroyComponent(c);
                c.gameObject._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Send(mb, "OnDisable");
                }
                if (mb._awoken) Send(mb, "OnDestroy");
                mb.StopAllCoroutines();
            }
            c._destroyed = true;
        }

        internal static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            Objects.ToArray().Where(g => g.activeInHierarchy)
                .SelectMany(g => g._components.OfType<MonoBehaviour>().ToArray());

        /// <summary>Runs one frame of the player loop.</summary>
        internal static void Frame(float step)
        {
            Time.Advance(step);
            FlushDestroys();
            foreach (MonoBehaviour mb in LiveBehaviours().ToList())
            {
                if (!mb._started && mb.enabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb._started = true;
                    Send(mb, "Start");
                }
            }
            // Physics2D.Step runs exactly once per frame with the scaled frame time; Unity instead
            // steps physics, together with FixedUpdate, on a fixed timestep zero or more times per
            // frame.
            Physics2D.Step(Time.deltaTime);
            MouseMessages();
            // Update is the only per-frame script message this loop sends; Unity also sends
            // LateUpdate to enabled behaviours after all Updates, which never happens here.
            foreach (MonoBehaviour mb in LiveBehaviours().ToList())
            {
                if (mb._started && mb.enabled && !mb._destroyed && mb.gameObject.activeInHierarchy) Send(mb, "Update");
            }
            foreach (Coroutine c in Coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner._destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready()) c.Step();
            }
            Coroutines.RemoveAll(c => c.done);
            foreach (InvokeEntry i in Invokes.ToList())
            {
                if (i.owner._destroyed)
                {
                    Invokes.Remove(i);
                    continue;
                }
                if (Time.time < i.at - 1e-5f || !Invokes.Contains(i)) continue;
                if (i.repeat >= 0) i.at += i.repeat > 0 ? i.repeat : step;
                else Invokes.Remove(i);
                Send(i.owner, i.method);
            }
            // OnGUI is sent once per frame here, while Unity calls it several times per frame, at
            // least once for layout and once for repaint plus once per input event.
            foreach (MonoBehaviour mb in LiveBehaviours().ToList())
            {
                if (mb.enabled && !mb._destroyed) Send(mb, "OnGUI");
            }
            FlushDestroys();
            foreach (AsyncOperation op in Loads.ToList())
            {
                op.Tick();
            }
            Input.EndFrame();
            if (PendingScene != null)
            {
                string scene = PendingScene;
                PendingScene = null;
                LoadSceneNow(scene);
            }
        }

        private static void FlushDestroys()
        {
            foreach (var d in _destroys.ToList())
            {
                if (Time.time >= d.at - 1e-5f)
                {
                    _destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            }
        }

        private static void MouseMessages()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Collider2D hit = Physics2D.Pick(Camera.main == null ? Vector2.zero : (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition), -1);
                _mouseTarget = hit == null ? null : hit.gameObject;
                if (_mouseTarget != null) SendToObject(_mouseTarget, "OnMouseDown");
            }
            else if (_mouseTarget != null && Input.GetMouseButton(0))
            {
                SendToObject(_mouseTarget, "OnMouseDrag");
            }
            if (Input.GetMouseButtonUp(0) && _mouseTarget != null)
            {
                GameObject target = _mouseTarget;
                _mouseTarget = null;
                // Only OnMouseUp goes to the pressed object; Unity also sends OnMouseUpAsButton
                // when the release is over that same collider, and OnMouseEnter, OnMouseOver and
                // OnMouseExit while hovering, none of which this stub sends.
                if (target != null) SendToObject(target, "OnMouseUp");
            }
        }

        internal static void LoadSceneNow(string scene)
        {
            foreach (GameObject go in Objects.ToList())
            {
                if (go.transform.parent == null && !go._dontDestroy && !go._isAsset) DestroyNow(go);
            }
            _destroys.RemoveAll(d => d.obj._destroyed);
            ActiveScene = scene;
            SceneManager.RaiseLoaded(scene);
            FlushDestroys();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1;
        internal static int frameCount;
        internal static float realtime;
        internal const float FixedDeltaTime = 0.02f;

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtime = 0;
            timeScale = 1;
            frameCount = 0;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            realtime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }
}
