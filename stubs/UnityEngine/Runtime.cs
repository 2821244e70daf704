// Stand-in for Unity's player services: Input, Camera, Screen, Application, Debug, PlayerPrefs,
// GUI.Button, the Android activity bridge, and the scene manager with sceneLoaded and async loads.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Escape,
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
    }

    public static class Input
    {
        internal static bool down, held, up;
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        /// <summary>The pointer is one finger, on the screen from its press to the frame of its release.</summary>
        public static int touchCount => down || held || up ? 1 : 0;

        public static Touch GetTouch(int index) =>
            index >= 0 && index < touchCount ? new Touch { fingerId = index } : throw new ArgumentException("Index out of bounds.");
        public static bool GetKeyDown(KeyCode key) => Keys.Contains(key);

        internal static void EndFrame()
        {
            down = up = false;
            Keys.Clear();
            GUI.Click = null;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                }
                return null;
            }
        }

        private float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// Always maps as an orthographic camera and ignores the camera's rotation, unlike Unity,
        /// which uses the camera's projection and full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
        }

        internal Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - c.y) / UnitsPerPixel + Screen.height / 2f, position.z - c.z);
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at false here, while Unity gives true when run inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;

        public static void LoadLevel(string name) => SceneManager.LoadScene(name);

        public static void OpenURL(string url)
        {
            EngineHost.Record("OpenURL " + url);
        }

        public static void Quit()
        {
            EngineHost.Record("Application.Quit");
            foreach (MonoBehaviour mb in Engine.LiveBehaviours()) Engine.Send(mb, "OnApplicationQuit");
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogException(Exception exception)
        {
            EngineHost.Errors.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the run, while Unity's PlayerPrefs are saved to disk.
        /// </summary>
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => _values[key] = value;
        public static float GetFloat(string key) => _values.TryGetValue(key, out object v) && v is float f ? f : 0;
        public static void SetFloat(string key, float value) => _values[key] = value;
        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static void DeleteAll() => _values.Clear();
    }

    public static class GUI
    {
        internal static Vector2? Click;

        /// <summary>
        /// Draws nothing and ignores the text: it is true only when a click recorded this frame
        /// falls inside the rect, while Unity draws the button during OnGUI.
        /// </summary>
        public static bool Button(Rect position, string text) => Click.HasValue && position.Contains(Click.Value);
    }

    public class AndroidJavaObject
    {
        private readonly string _name;

        internal AndroidJavaObject(string name) => _name = name;

        /// <summary>
        /// Records the call instead of invoking a Java method as Unity does.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            EngineHost.AndroidCalls.Add(methodName);
            EngineHost.Record("Android " + _name + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        /// <summary>
        /// Returns a new object named after the field instead of reading the Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => (T)new AndroidJavaObject(fieldName);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AsyncOperation : YieldInstruction
    {
        private readonly string _scene;
        private float _progress;

        internal AsyncOperation(string scene) => _scene = scene;

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; private set; }
        public float progress => isDone ? 1 : _progress;

        internal void Tick()
        {
            _progress = Math.Min(0.9f, _progress + 0.1f);
            if (_progress >= 0.9f && allowSceneActivation && Engine.PendingScene == null)
            {
                isDone = true;
                Engine.Loads.Remove(this);
                Engine.PendingScene = _scene;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation(sceneName);
            Engine.Loads.Add(op);
            return op;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };

        internal static void RaiseLoaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);

        internal static void Reset() => sceneLoaded = null;
    }
}
