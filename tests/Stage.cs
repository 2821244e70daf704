// The tests' scene-building helper: resets the stand-in engine and the game's statics, builds
// objects with the real scripts and their serialized fields, and records scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Stage
{
    /// <summary>Scene names in the order they were loaded.</summary>
    public static readonly List<string> Loaded = new List<string>();
    /// <summary>Builds a scene's objects when it loads, by name.</summary>
    public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

    /// <summary>A fresh run: empty engine, empty PlayerPrefs, the game's statics as at launch.</summary>
    public static void Reset()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        Loaded.Clear();
        Builders.Clear();
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Loaded.Add(scene.name);
            if (Builders.TryGetValue(scene.name, out Action build)) build();
        };
        Assembly game = typeof(GameSelect).Assembly;
        var types = game.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToList();
        types.AddRange(types.Select(t => t.BaseType).Where(b => b != null && b.IsConstructedGenericType && b.Assembly == game).Distinct().ToList());
        foreach (Type t in types)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            }
            if (!t.IsGenericType) t.TypeInitializer?.Invoke(null, null);
        }
    }

    /// <summary>Loads a scene now and builds it with the given builder (kept for later loads).</summary>
    public static void Load(string scene, Action build)
    {
        Builders[scene] = build;
        EngineHost.LoadScene(scene);
    }

    public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>Adds a component with its serialized fields set before Awake (the object is made
    /// inactive while they are set).</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        bool active = go.activeSelf;
        go.SetActive(false);
        T c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        go.SetActive(active);
        return c;
    }

    private static FieldInfo Field(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new ArgumentException(type.Name + " has no field " + name);
    }

    public static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);
    public static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

    public static Camera Camera(float size = 5)
    {
        GameObject go = Go("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = size;
        return cam;
    }

    public static EventSystem EventSystem() => Go("EventSystem").AddComponent<EventSystem>();

    public static GameObject Ui(string name, Transform parent = null)
    {
        GameObject go = Go(name, parent);
        go.AddComponent<RectTransform>();
        return go;
    }

    public static Button Button(string name, Transform parent = null)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    public static Text Text(string name, Transform parent = null) => Ui(name, parent).AddComponent<Text>();
    public static Image Image(string name, Transform parent = null) => Ui(name, parent).AddComponent<Image>();

    public static BoxCollider2D Box(string name, float x, float y, float w = 1, float h = 1, string tag = "Untagged", Transform parent = null)
    {
        GameObject go = Go(name, parent, x, y);
        go.tag = tag;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return box;
    }

    public static UnityArmatureComponent Armature(string name, Transform parent = null, float x = 0, float y = 0) =>
        Go(name, parent, x, y).AddComponent<UnityArmatureComponent>();

    public static ParticleSystem Particles(string name, Transform parent = null) => Go(name, parent).AddComponent<ParticleSystem>();

    public static string Anim(UnityArmatureComponent a) => a.animation.lastAnimationName;
    public static string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary>Builds the loading screen (SceneLoading) with its SceneLoadingCtrl.</summary>
    public static void BuildLoading()
    {
        Camera();
        UnityArmatureComponent bone = Armature("Bone");
        bone.gameObject.SetActive(false);
        Add<SceneLoadingCtrl>(Go("Canvas"), "_bone", bone);
    }

    /// <summary>Runs frames until the scene is active, or fails after the given seconds.</summary>
    public static void RunUntilScene(string scene, float seconds = 20)
    {
        for (float t = 0; t < seconds && ActiveScene != scene; t += EngineHost.Step) EngineHost.Frame();
        Assert.Equal(scene, ActiveScene);
    }
}
