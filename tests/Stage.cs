// The tests' scene-building helper: resets the stand-in engine and the game's statics, builds
// objects with the real scripts and their serialized fields, and records scene loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static unsafe class Stage
{
    /// <summary>Scene names in the order they were loaded.</summary>
    public static readonly List<string> Loaded = new List<string>();
    /// <summary>Builds a scene's objects when it loads, by name.</summary>
    public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
    /// <summary>What the game and the stand-ins printed since the last Reset.</summary>
    public static StringWriter Output = new StringWriter();

    /// <summary>A fresh run: empty engine, empty PlayerPrefs, the game's statics as at launch.</summary>
    public static void Reset()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        Console.SetOut(Output = new StringWriter());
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
            // TypeInitializer.Invoke doesn't run an initializer twice on this runtime: call its code.
            if (!t.IsGenericType && t.TypeInitializer != null) ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
    }

    /// <summary>Loads a scene now and builds it with the given builder (kept for later loads).</summary>
    public static void Load(string scene, Action build)
    {
        Builders[scene] = build;
        EngineHost.LoadScene(scene);
    }

    public static BoxCollider2D Box(string name, float x, float y, float w = 1, float h = 1, string tag = "Untagged", Transform parent = null)
    {
        GameObject go = Scenes.Go(name, parent, x, y);
        go.tag = tag;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return box;
    }

    public static UnityArmatureComponent Armature(string name, Transform parent = null, float x = 0, float y = 0) =>
        Scenes.Go(name, parent, x, y).AddComponent<UnityArmatureComponent>();

    public static ParticleSystem Particles(string name, Transform parent = null) => Scenes.Go(name, parent).AddComponent<ParticleSystem>();

    /// <summary>What every level scene has: the main camera, an EventSystem and the VoiceManager.</summary>
    public static Camera Basics()
    {
        Camera cam = Scenes.Camera();
        Scenes.Go("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        Scenes.Go("VoiceManager").AddComponent<VoiceManager>();
        return cam;
    }

    /// <summary>Records each PLAY_GAMEOVER_ANIM (the level's end).</summary>
    public static List<string> Ends()
    {
        var ends = new List<string>();
        MessageCenter.AddMsgListener("PLAY_GAMEOVER_ANIM", m => ends.Add("end"));
        return ends;
    }

    /// <summary>Drags an object to a world point and lets it go.</summary>
    public static void DragTo(GameObject item, Vector2 to)
    {
        EngineHost.Press(item.transform.position);
        EngineHost.Frame();
        EngineHost.MoveTo(to);
        EngineHost.Frame();
        EngineHost.Frame();
        EngineHost.Release();
        EngineHost.Frame();
    }

    /// <summary>The mini-games' video-continue offer ("Offer" under the canvas, hidden) with a countdown of the given seconds.</summary>
    public static void VideoOffer(Transform canvas, int countdown)
    {
        GameObject offer = Scenes.Ui("Offer", canvas);
        Image text = Scenes.Ui<Image>("Text", Scenes.Ui("Board", offer.transform).transform);
        text.transform.parent.gameObject.AddComponent<Image>();
        Scenes.Add<WatchVideoContinue>(Scenes.Go("Video"), "_continueUI", offer, "_continuebtn", Scenes.Button("Yes", offer.transform),
            "_exitBtn", Scenes.Button("No", offer.transform), "_textIsChinese", text, "_showloadfailUI", Scenes.Go("LoadFail"),
            "_showloadfailbtn", Scenes.Button("LoadFailBtn", offer.transform), "_reciprocalUI", Scenes.Ui<Image>("Count", offer.transform),
            "_reciprocalPres", new Sprite[countdown], "_jingGao", Scenes.Ui<Image>("Warn", offer.transform), "_TV", Scenes.Go("TV").transform);
        offer.SetActive(false);
    }

    /// <summary>The hint hand (Finger_Tips) with its child Finger and its Animation.</summary>
    public static Finger_Tips Finger()
    {
        GameObject go = Scenes.Go("Finger_Tips");
        go.AddComponent<UnityEngine.Animation>();
        Scenes.Go("Finger", go.transform);
        return go.AddComponent<Finger_Tips>();
    }

    public static string Anim(UnityArmatureComponent a) => a.animation.lastAnimationName;
    public static string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary>Runs frames until the scene is active, or fails after the given seconds.</summary>
    public static void RunUntilScene(string scene, float seconds = 20)
    {
        for (float t = 0; t < seconds && ActiveScene != scene; t += EngineHost.Step) EngineHost.Frame();
        Assert.Equal(scene, ActiveScene);
    }
}
