// Not Unity API: the small host that plays the engine's part for the example and the tests. It
// resets the stand-in, runs frames at a fixed step, sets the pointer and keys, clicks UI objects,
// makes prefabs (objects outside the scene) and sends OnApplicationPause.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float Step = 1f / 30;
        internal static bool BuildingPrefab;

        /// <summary>Exceptions the scripts threw (logged with Debug.LogException).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Method names called on the Android activity, in order.</summary>
        public static readonly List<string> AndroidCalls = new List<string>();
        /// <summary>OpenURL, Quit and Android calls, as printed.</summary>
        public static readonly List<string> Records = new List<string>();
        /// <summary>What EventSystem.IsPointerOverGameObject answers.</summary>
        public static bool PointerOverUI;

        internal static void Record(string line)
        {
            Records.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Destroys every object, clears time, input, scene state and the records.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.Objects)
            {
                go._destroyed = true;
                foreach (Component c in go._components) c._destroyed = true;
            }
            Engine.Reset();
            SceneManager.Reset();
            Time.Reset();
            Input.EndFrame();
            Input.held = false;
            Input.mousePosition = Vector3.zero;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Errors.Clear();
            AndroidCalls.Clear();
            Records.Clear();
            PointerOverUI = false;
        }

        /// <summary>Makes objects that live outside the scene (prefab assets): they get no messages,
        /// survive scene loads, and Instantiate makes live copies.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            BuildingPrefab = true;
            try
            {
                return build();
            }
            finally
            {
                BuildingPrefab = false;
            }
        }

        public static void Frame() => Engine.Frame(Step);

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Step));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Loads a scene now (as the player does for the first scene).</summary>
        public static void LoadScene(string name) => Engine.LoadSceneNow(name);

        private static Vector3 ToScreen(Vector2 world) => Camera.main.WorldToScreenPoint(world);

        /// <summary>Presses the pointer at a world point for the next frame.</summary>
        public static void Press(Vector2 world)
        {
            Input.mousePosition = ToScreen(world);
            Input.down = Input.held = true;
        }

        public static void MoveTo(Vector2 world) => Input.mousePosition = ToScreen(world);

        public static void Release()
        {
            Input.up = true;
            Input.held = false;
        }

        /// <summary>Presses at a world point for one frame, then releases over the next.</summary>
        public static void Tap(Vector2 world)
        {
            Press(world);
            Frame();
            Release();
            Frame();
        }

        /// <summary>Presses at one world point, moves to another over the given time, then releases.</summary>
        public static void Drag(Vector2 from, Vector2 to, float seconds = 0.3f)
        {
            Press(from);
            Frame();
            int frames = Math.Max(1, (int)(seconds / Step));
            for (int i = 1; i <= frames; i++)
            {
                MoveTo(from + (to - from) * ((float)i / frames));
                Frame();
            }
            Release();
            Frame();
        }

        public static void Key(KeyCode key) => Input.Keys.Add(key);

        /// <summary>Clicks a GUI.Button area at a screen point (pixels, y down) in the next frame.</summary>
        public static void ClickGUI(float x, float y) => GUI.Click = new Vector2(x, y);

        /// <summary>Clicks a UI object through its IPointerClickHandler components.</summary>
        public static void Click(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>())
            {
                if (h is Behaviour b && !b.enabled) continue;
                try
                {
                    h.OnPointerClick(new PointerEventData());
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Engine.LiveBehaviours().ToList()) Engine.Send(mb, "OnApplicationPause", paused);
        }
    }
}
