/*
 * Exercises small shared helpers: the finger hint's slide, click and rotate modes, an eraser
 * collider that clears stains and signals the end of a step, a sprite progress bar that fills and
 * removes itself, tweened decorations, a drag-to-rotate handle, the entry screen's GUI buttons,
 * JSON config loading, message dispatch and delayed calls. Each check advances simulated time and
 * compares positions, alpha values, logged output or recorded callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SmallPiecesTests
{
    [Fact]
    public void FingerEraserAndProgressBarGuideAndFinishASteps()
    {
        Stage.Reset();
        Scenes.Camera();
        Finger_Tips finger = Stage.Finger();
        EngineHost.Frame();
        // The slide runs from x −2 to 2 over 1 s and then starts again. So x is past 1 at 0.9 s
        // and back below 0 at 1.1 s.
        Finger_Tips.Instance.ShowFinger(new Vector2(-2, 0), new Vector2(2, 0), 1);
        EngineHost.Run(0.9f);
        Assert.True(finger.transform.position.x > 1);
        EngineHost.Run(0.2f);
        Assert.True(finger.transform.position.x < 0);
        finger.ShowFingerClick(new Vector2(1, 1));
        // The click hint is expected half a unit right of and below the target: (1, 1) gives (1.5,
        // 0.5).
        Assert.Equal(new Vector3(1.5f, 0.5f, 0), finger.transform.position);
        Assert.True(finger.GetComponent<Animation>().isPlaying);
        finger.CloseFinger();
        Assert.False(finger.gameObject.activeSelf);
        Assert.False(finger.GetComponent<Animation>().isPlaying);
        finger.ShowRotateFinger(new Vector2(0, 0));
        EngineHost.Run(0.5f);
        // The rotate hint circles the centre at radius √2 and is expected to have moved off its
        // starting point (1, 1) by 0.5 s. CloseFinger must freeze it.
        Assert.Equal(System.Math.Sqrt(2), Vector3.Distance(finger.transform.position, Vector3.zero), 3);
        Assert.NotEqual(new Vector3(1, 1, 0).x, finger.transform.position.x, 2);
        finger.CloseFinger();
        Vector3 stopped = finger.transform.position;
        EngineHost.Run(0.5f);
        Assert.Equal(stopped, finger.transform.position);

        var messages = new List<string>();
        MessageCenter.AddMsgListener("FINISH_STEP", m => messages.Add("FINISH_STEP"));
        MessageCenter.AddMsgListener("Washed", m => messages.Add("Washed"));
        GameObject board = Scenes.Go("Board");
        SpriteRenderer clean = Scenes.Go("Clean", board.transform).AddComponent<SpriteRenderer>();
        BoxCollider2D eraser = Stage.Box("Eraser", 0, 0, 1, 1);
        eraser.isTrigger = true;
        eraser.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        ParticleSystem bubbles = Stage.Particles("Bubbles");
        // Two stains must be cleared. Only after the second does the clean sprite fade in, the two
        // messages follow in order about a second later, and the board is destroyed a second after
        // that.
        Scenes.Add<HandlerCollider>(eraser.gameObject, "stainCount", 2, "sr", clean, "DestroyOnOver", true, "DestroyObj", board,
            "AudioEffect", "Click", "postFinished", "Washed", "TargetPs", bubbles);
        GameObject[] stains = { Stage.Box("Stain1", 3, 0, 1, 1, "ItemCol").gameObject, Stage.Box("Stain2", 6, 0, 1, 1, "ItemCol").gameObject };
        EngineHost.Frame();
        Assert.Equal(0, clean.material.color.a);
        eraser.transform.position = new Vector3(3, 0, 0);
        EngineHost.Frame();
        Assert.False(stains[0].activeSelf);
        // The "Click" object is the pooled effect source, named after the clip it plays.
        Assert.True(bubbles.isPlaying && GameObject.Find("Click") != null);
        EngineHost.Run(0.5f);
        Assert.Equal(0, clean.material.color.a);
        eraser.transform.position = new Vector3(6, 0, 0);
        EngineHost.Run(0.5f);
        Assert.InRange(clean.material.color.a, 0.3f, 0.7f);
        Assert.Empty(messages);
        EngineHost.Run(0.6f);
        Assert.Equal(new[] { "FINISH_STEP", "Washed" }, messages);
        EngineHost.Run(1);
        // Unity's overloaded == reports a destroyed object as null, which is how the destruction
        // is checked here and below.
        Assert.True(board == null);

        GameObject holder = Scenes.Go("Holder");
        GameObject barGo = Scenes.Go("Bar", Scenes.Go("Frame", holder.transform).transform);
        SpriteRenderer bar = barGo.AddComponent<SpriteRenderer>();
        bar.sprite = Resources.Load<Sprite>("LanguageLocalization/Sprites/CNSprite/UI/暂停菜单");
        GameObject marker = Scenes.Go("Marker");
        // With a maximum of 1 and speed 1 the bar is half full at 0.5 s: the sprite height lies
        // between 1 and 3 and the marker is near y 0.5. Just after 1 s the whole Holder is
        // destroyed.
        Scenes.Add<MiniCommonProgress>(barGo, "_sr", bar, "_pos", marker, "MaxProgress", 1f, "Speed", 1f);
        EngineHost.Run(0.5f);
        Assert.InRange(bar.sprite.rect.height, 1, 3);
        Assert.InRange(marker.transform.localPosition.y, 0.4f, 0.6f);
        EngineHost.Run(0.7f);
        Assert.True(holder == null);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DecorationsSpinSwayDragAndCleanUp()
    {
        Stage.Reset();
        Scenes.Camera();
        GameObject spin = Scenes.Go("Spin");
        Scenes.Add<DoTweenPs>(spin, "rotatebool", true);
        GameObject bob = Scenes.Go("Bob", null, 0, 1);
        bob.AddComponent<Rigidbody2D>().gravityScale = 0;
        Scenes.Add<DoTweenPs>(bob, "_pos", new Vector3(0, 2, 0), "_time", 1f);
        GameObject ribbon = Scenes.Go("Ribbon");
        Scenes.Add<DoTweenPs>(ribbon, "ribbon", true, "_pos", new Vector3(1, 0, 0), "_time", 1f);
        GameObject cloud = Scenes.Go("Cloud");
        cloud.AddComponent<CloudCtrl>();
        EngineHost.Run(1);
        // The spin turns 60 degrees in one second. The bob moves by its offset to y 3 and back to
        // 1, and the ribbon reaches x 1 with a 30-degree tilt before returning.
        Assert.Equal(60, spin.transform.eulerAngles.z, 1);
        Assert.Equal(3, bob.transform.position.y, 1);
        Assert.Equal(1, ribbon.transform.position.x, 1);
        Assert.Equal(30, ribbon.transform.eulerAngles.z, 1);
        EngineHost.Run(1);
        Assert.Equal(1, bob.transform.position.y, 0);
        Assert.Equal(0, ribbon.transform.position.x, 0);
        var xs = new List<float>();
        for (int i = 0; i < 240; i++)
        {
            EngineHost.Frame();
            xs.Add(cloud.transform.localPosition.x);
        }
        // The cloud is expected to sway out to local x 0.4 and come back below 0.1.
        Assert.Equal(0.4f, xs.Max(), 2);
        Assert.True(xs.SkipWhile(x => x < 0.35f).Min() < 0.1f);
        // With the tween killed, a body pushed to y −10 and moving down must be put back to y 1
        // with zero velocity on the next frame.
        DG.Tweening.ShortcutExtensions.DOKill(bob.transform);
        bob.transform.position = new Vector3(0, -10, 0);
        bob.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -3);
        EngineHost.Frame();
        Assert.Equal(1, bob.transform.position.y, 1);
        Assert.Equal(Vector2.zero, bob.GetComponent<Rigidbody2D>().velocity);

        GameObject effect = Scenes.Go("Effect");
        effect.AddComponent<ParticleSystem>().Play();
        effect.AddComponent<Obvivan.SuperPlaftormer2D.DestroyFinishedParticles>();
        EngineHost.Run(0.5f);
        // The particle object is expected to survive 0.5 s and be destroyed by 1.1 s.
        Assert.True(effect != null);
        EngineHost.Run(0.6f);
        Assert.True(effect == null);

        GameObject wheel = Scenes.Go("Wheel");
        Scenes.Add<Test1>(Stage.Box("Handle", 0, -3, 2, 2).gameObject, "_go", wheel);
        EngineHost.Drag(new Vector2(0, -3), new Vector2(1.5f, -3));
        // A drag of 1.5 units to the right gives 345, which is −15 degrees. The next drag of 0.5
        // to the left adds 5, giving 350.
        Assert.Equal(345, wheel.transform.eulerAngles.z, 1);
        EngineHost.Drag(new Vector2(0, -3), new Vector2(-0.5f, -3));
        Assert.Equal(350, wheel.transform.eulerAngles.z, 1);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EntryButtonsAndTheSharedHelpersWork()
    {
        foreach (var (y, scene) in new[] { (150f, "AnalyticsEntry"), (350f, "PushDemo"), (550f, "SocialDemo") })
        {
            Stage.Reset();
            Scenes.Go("Entry").AddComponent<Entry>();
            // Each entry button sits at x 400 with its own y. Two frames pass before the requested
            // scene shows up in Stage.Loaded.
            EngineHost.ClickGUI(400, y);
            EngineHost.Frame();
            EngineHost.Frame();
            Assert.Equal(new[] { scene }, Stage.Loaded);
        }
        // RandomTheNum(7) must return each of 0 to 6 exactly once.
        Assert.Equal(Enumerable.Range(0, 7), GameHelper.RandomTheNum(7).OrderBy(i => i));
        Assert.Equal("com.example.forest", ConfigManagerByJson.AnalysisJson<SpreadUIData>("Config/Oppo/SpreadUIConfig").SpreadUIList[0].Packname);
        // An empty path returns null and logs a message, while a path with no config throws with
        // the message checked below.
        Assert.Null(ConfigManagerByJson.AnalysisJson<SpreadUIData>(""));
        Assert.Contains("jsonPath IsNullOrEmpty", Stage.Output.ToString());
        Assert.Equal("JSon解析出错！ConfigManagerByJson/AnalysisJson",
            Assert.Throws<System.Exception>(() => ConfigManagerByJson.AnalysisJson<SpreadUIData>("Config/None")).Message);

        var heard = new List<string>();
        // The first listener is kept in a variable so the same delegate can be removed. Listeners
        // run in the order added, and dispatching a key with no listeners must not fail.
        MessageCenter.DelMessageDelivery first = m => heard.Add("first " + m.Key);
        MessageCenter.AddMsgListener("Ping", first);
        MessageCenter.AddMsgListener("Ping", m => heard.Add("second " + m.Key));
        MessageCenter.DispatchMessage("Ping", new MessageEntity("a"));
        MessageCenter.RemoveMsgListener("Ping", first);
        MessageCenter.DispatchMessage("Ping", new MessageEntity("b"));
        MessageCenter.DispatchMessage("Nobody");
        Assert.Equal(new[] { "first a", "second a", "second b" }, heard);

        int calls = 0;
        WaitToDoSomething.Instance.WaitForTimeToDo(1, () => calls++);
        EngineHost.Run(0.9f);
        Assert.Equal(0, calls);
        EngineHost.Run(0.2f);
        Assert.Equal(1, calls);
        WaitToDoSomething.Instance.WaitForTimeToDo(1, () => calls++);
        // Stopping the helper's coroutines cancels the pending call, so the count stays at 1.
        WaitToDoSomething.Instance.StopAllCoroutines();
        EngineHost.Run(1.5f);
        Assert.Equal(1, calls);
    }
}
