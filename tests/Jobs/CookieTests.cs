/*
 * Plays the three cookie levels with simulated input. The carving gun is dragged down three times
 * along a shrinking x, the dough machine is advanced by UI button clicks and then by vertical
 * swipes, and the oven is started by a tap on the Col box. Each test asserts DragonBones animation
 * names, positions, the loaded scene or level end, and an empty error list.
 */
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CookieTests
{
    private static List<string> Ends()
    {
        List<string> ends = Stage.Ends();
        return ends;
    }

    [Fact]
    public void CarvingThreeTimesLoadsTheDough()
    {
        Stage.Reset();
        Scenes.Camera();
        Finger_Tips finger = Stage.Finger();
        Scenes.Go("VoiceManager").AddComponent<VoiceManager>();
        Stage.Box("Col", 0.5f, 0.2f, 5, 1);
        BoxCollider2D gun = Stage.Box("Gun", 2.4f, 3.8f, 1, 1);
        gun.isTrigger = true;
        gun.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Stage.Armature("Bone", gun.transform);
        gun.gameObject.AddComponent<CarvingGunCtrl>();
        EngineHost.Run(0.5f);
        Assert.True(finger.gameObject.activeSelf);
        Assert.NotEqual(2.4f, finger.transform.position.y);

        // Each pass presses the gun, drags it down to y 0 and back up to 3; the gun is expected to
        // stay at y 1 from the dip on, with _isFinishOne set. After release and 4.2 s it waits at
        // the next spot, with x falling by 1.7 each time (2.4, 0.7, -1.0).
        float x = 2.4f;
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Press(new Vector2(x, 3.8f));
            EngineHost.Frame();
            Assert.Equal("Work", Stage.Anim(gun.GetComponentInChildren<UnityArmatureComponent>()));
            EngineHost.MoveTo(new Vector2(x, 2));
            EngineHost.Frame();
            EngineHost.MoveTo(new Vector2(x, 0));
            EngineHost.Frame();
            EngineHost.Frame();
            Assert.Equal(1, gun.transform.position.y, 2);
            Assert.True(Scenes.Get<bool>(gun.GetComponent<CarvingGunCtrl>(), "_isFinishOne"));
            EngineHost.MoveTo(new Vector2(x, 3));
            EngineHost.Frame();
            Assert.Equal(1, gun.transform.position.y, 2);
            EngineHost.Release();
            // The third pass waits only 3 s and leaves the loop before the position checks; the
            // scene load follows.
            EngineHost.Run(i < 2 ? 4.2f : 3);
            if (i == 2) break;
            x -= 1.7f;
            Assert.Equal(x, gun.transform.position.x, 1);
            Assert.Equal(3.8f, gun.transform.position.y, 1);
        }
        Assert.Equal(new[] { "SceneLoading" }, Stage.Loaded);
        Assert.Equal("制作饼干", SceneMgr.Instance.SceneName);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DoughIsMixedStepByStepThenPouredByThreeSwipes()
    {
        Stage.Reset();
        Scenes.Camera();
        Stage.Finger();
        Scenes.Go("VoiceManager").AddComponent<VoiceManager>();
        Transform canvas = Scenes.Ui("Canvas").transform;
        GameObject step1 = Scenes.Ui("Step1", canvas), step2 = Scenes.Ui("Step2", canvas);
        Button[] buttons = { Scenes.Button("Step1_1", step1.transform), Scenes.Button("Step1_2", step1.transform),
            Scenes.Button("Step1_3", step1.transform), Scenes.Button("Step2_1", step2.transform) };
        foreach (Button b in buttons) Scenes.Add<CookieStepCtrl>(b.gameObject, "StepName", b.name);
        Scenes.Add<MakeCookieUIMgr>(canvas.gameObject, "_goStep1", step1, "_goStep2", step2);
        GameObject platform = Scenes.Go("Platform");
        UnityArmatureComponent bone = Stage.Armature("Blender");
        ParticleSystem[] ps = { Stage.Particles("Flour"), Stage.Particles("Corn"), Stage.Particles("Water") };
        GameObject handle = Stage.Box("Handle", 0, 0, 2, 2).gameObject;
        handle.SetActive(false);
        handle.AddComponent<MachineTouchCtrl>();
        Scenes.Add<MakeCookieMgr>(Scenes.Go("Mgr"), "_moveItem", platform, "_bone", bone, "_psArr", ps, "_goTouch", handle);
        EngineHost.Run(2.6f);
        // After the intro the first panel sits at local y 100 and only Step1_1 is clickable.
        Assert.Equal(100, step1.transform.localPosition.y, 0);
        Assert.Equal(new[] { true, false, false }, buttons.Take(3).Select(b => b.interactable));

        // Each round first clicks a wrong button, with (i + 1) % 3 giving 1, 2, 0, and expects the
        // animation unchanged. It then clicks the right one, which starts the next step and its
        // particle system.
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Click(buttons[(i + 1) % 3].gameObject);
            Assert.Equal(i == 0 ? "Step1_BlenderEnter" : i == 1 ? "Step2_AddFlour" : "Step3_AddCorn", Stage.Anim(bone));
            EngineHost.Click(buttons[i].gameObject);
            Assert.Equal(new[] { "Step2_AddFlour", "Step3_AddCorn", "Step4_AddWater" }[i], Stage.Anim(bone));
            Assert.True(ps[i].isPlaying);
            EngineHost.Run(4.1f);
        }
        // With all three added, the first panel leaves to y 1000 and the platform moves to x 20
        // and later to 40. In between, the second panel's single button starts the blend.
        Assert.Equal(1000, step1.transform.localPosition.y, 0);
        EngineHost.Run(4.5f);
        Assert.Equal(20, platform.transform.position.x, 1);
        Assert.Equal("Step5_BlenderEnter", Stage.Anim(bone));
        EngineHost.Run(1.6f);
        Assert.Equal(100, step2.transform.localPosition.y, 0);
        EngineHost.Click(buttons[3].gameObject);
        Assert.Equal("Step6_Blend", Stage.Anim(bone));
        EngineHost.Run(10.5f);
        Assert.Equal(40, platform.transform.position.x, 1);
        Assert.Equal("Step8_MachineEnter", Stage.Anim(bone));
        Assert.True(handle.activeSelf);

        // A second swipe at once and an upward swipe both leave Step9; later downward swipes give
        // Step10 and Step11. After the last swipe, exactly one animation completion is counted.
        Swipe(1, -1);
        Assert.Equal("Step9_SpoonRight", Stage.Anim(bone));
        Swipe(1, -1);
        Assert.Equal("Step9_SpoonRight", Stage.Anim(bone));
        EngineHost.Run(1);
        Swipe(-1, 1);
        Assert.Equal("Step9_SpoonRight", Stage.Anim(bone));
        Swipe(1, -1);
        Assert.Equal("Step10_SpoonMiddle", Stage.Anim(bone));
        EngineHost.Run(1);
        Swipe(1, -1);
        Assert.Equal("Step11_SpoonLeft", Stage.Anim(bone));
        int pours = 0;
        bone.AddDBEventListener(EventObject.COMPLETE, (type, e) => pours++);
        EngineHost.Run(1.1f);
        Swipe(1, -1);
        EngineHost.Run(3.2f);
        Assert.Equal(1, pours);
        Assert.Equal(new[] { "SceneLoading" }, Stage.Loaded);
        Assert.Equal("烘烤饼干", SceneMgr.Instance.SceneName);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Moves and releases within one frame after the pressed frame, making a fast vertical swipe.
    /// </summary>
    private static void Swipe(float fromY, float toY)
    {
        EngineHost.Press(new Vector2(0, fromY));
        EngineHost.Frame();
        EngineHost.MoveTo(new Vector2(0, toY));
        EngineHost.Release();
        EngineHost.Frame();
    }

    [Fact]
    public void OvenRunsOnceWhenColIsTappedThenEndsTheLevel()
    {
        Stage.Reset();
        Scenes.Camera();
        Stage.Finger();
        Scenes.Go("VoiceManager").AddComponent<VoiceManager>();
        Stage.Box("Col", 3, 0);
        Stage.Box("Other", -3, 0);
        GameObject oven = Scenes.Go("Oven");
        UnityArmatureComponent bone = Stage.Armature("Bone", oven.transform);
        oven.AddComponent<CookieBakerCtrl>();
        List<string> ends = Stage.Ends();
        EngineHost.Frame();
        // A tap on Other starts nothing, and the first tap on Col starts Idle. After a second tap
        // and 0.5 s, Level4 is saved, and the end comes 2.1 s later.
        EngineHost.Tap(new Vector2(-3, 0));
        Assert.Null(Stage.Anim(bone));
        EngineHost.Tap(new Vector2(3, 0));
        Assert.Equal("Idle", Stage.Anim(bone));
        EngineHost.Run(0.5f);
        EngineHost.Tap(new Vector2(3, 0));
        EngineHost.Run(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("Level4"));
        Assert.Empty(ends);
        EngineHost.Run(2.1f);
        Assert.Single(ends);
        Assert.Empty(EngineHost.Errors);
    }
}
