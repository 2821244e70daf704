/*
 * Plays two car levels end to end with simulated presses, drags and taps: the engine level snaps
 * two parts into outlined targets and then drives two screws, and the car level taps through three
 * panels of steps. Each test builds its objects first and hands them to the manager through
 * Scenes.Add field names. Only then does it advance frames, asserting positions, active flags,
 * animations, voice clips and the final scene load or level end.
 */
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;

public class AssemblyTests
{
    /// <summary>
    /// Builds a draggable piece: a trigger box with a kinematic Rigidbody2D, so it reports trigger
    /// contacts while gravity leaves it in place, plus a SpriteRenderer.
    /// </summary>
    private static BoxCollider2D Mover(string name, float x, float y)
    {
        BoxCollider2D box = Stage.Box(name, x, y);
        box.isTrigger = true;
        box.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        box.gameObject.AddComponent<SpriteRenderer>();
        return box;
    }

    [Fact]
    public void EnginePartsSnapInThenTwoBoltsLoadTheCar()
    {
        Stage.Reset();
        Scenes.Camera();
        Scenes.Go("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        Stage.Finger();
        Scenes.Go("VoiceManager").AddComponent<VoiceManager>();
        ParticleSystem shiny = Stage.Particles("Ps_Shiny_Follow");
        var parts = new List<GameObject>();
        // Part i and its target share x = -2 + 2i (-2, then 0); parts sit at y -3 and targets at y
        // 2, and only the first part starts active. Each target's hidden SpriteRenderer is the
        // outline checked below.
        for (int i = 0; i < 2; i++)
        {
            BoxCollider2D target = Stage.Box("Target" + i, -2 + i * 2, 2);
            target.gameObject.AddComponent<SpriteRenderer>().enabled = false;
            GameObject part = Mover("Part" + i, -2 + i * 2, -3).gameObject;
            Scenes.Add<EngineItemCtrl>(part, "Target", target.gameObject, "AudioEffect", "放置2");
            part.SetActive(i == 0);
            parts.Add(part);
        }
        GameObject belt1 = Scenes.Go("Belt1"), belt2 = Scenes.Go("Belt2"), engineUp = Scenes.Go("EngineUp", null, 5, 0);
        UnityArmatureComponent engineBone = Stage.Armature("EngineBone");
        GameObject driver = Mover("Driver", 5, -4).gameObject;
        Stage.Armature("Bone", driver.transform);
        ScrewCtrl[] screws = new ScrewCtrl[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject screw = Stage.Box("Screw" + i, -1 + i * 2, 0).gameObject;
            screws[i] = Scenes.Add<ScrewCtrl>(screw, "_screwUp", Scenes.Go("Up", screw.transform), "TargetY", -1f);
        }
        Scenes.Add<BoltDriverCtrl>(driver, "Targets", screws.Select(s => s.gameObject).ToArray(), "DelayTime", 1f, "AudioEffect", "机械1");
        // Belts, engine pieces and the driver start hidden and are expected to appear as the level
        // advances.
        foreach (GameObject go in new[] { belt1, belt2, engineUp, engineBone.gameObject, driver }) go.SetActive(false);
        Scenes.Add<EngineMgr>(Scenes.Go("EngineMgr"), "_engineItems", parts.ToArray(), "_belt1", belt1, "_belt2", belt2,
            "_engineBone", engineBone.gameObject, "_engineUp", engineUp, "_driver", driver);
        EngineHost.Frame();

        MessageCenter.DispatchMessage("StartEngine");
        Assert.Equal("拖动齿轮到发动机里面", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
        SpriteRenderer outline = GameObject.Find("Target0").GetComponent<SpriteRenderer>();
        EngineHost.Press(parts[0].transform.position);
        EngineHost.Frame();
        Assert.True(outline.enabled);
        // Releasing at (3, -1), away from the target, is expected to send the part back to its
        // start and hide the outline again.
        EngineHost.MoveTo(new Vector2(3, -1));
        EngineHost.Frame();
        EngineHost.Release();
        EngineHost.Run(0.5f);
        Assert.False(outline.enabled);
        Assert.Equal(new Vector3(-2, -3, 0), parts[0].transform.position);

        // Dropping on the target parents the part to it and activates the second part. After both
        // parts, the belts and engine bone appear and engineUp travels from x 5 to about -3.6.
        Stage.DragTo(parts[0], new Vector2(-2, 2));
        EngineHost.Run(0.5f);
        Assert.Same(outline.transform, parts[0].transform.parent);
        Assert.True(parts[1].activeSelf);
        Stage.DragTo(parts[1], new Vector2(0, 2));
        EngineHost.Run(0.8f);
        Assert.True(belt1.activeSelf && belt2.activeSelf && engineBone.gameObject.activeSelf);
        Assert.Equal("Idle2", Stage.Anim(engineBone));
        EngineHost.Run(3.5f);
        Assert.Equal(-3.6f, engineUp.transform.position.x, 1);
        Assert.True(driver.activeSelf);

        // For each screw, dragging the driver onto it starts Work. 1.6 s later the screw is lower,
        // its Up child is turned and the driver is back at (5, -4).
        foreach (ScrewCtrl screw in screws)
        {
            Stage.DragTo(driver, screw.transform.position);
            Assert.Equal("Work", Stage.Anim(driver.GetComponentInChildren<UnityArmatureComponent>()));
            EngineHost.Run(1.6f);
            Assert.True(screw.transform.localPosition.y < 0);
            Assert.NotEqual(0, screw.transform.Find("Up").localEulerAngles.z);
            Assert.Equal(new Vector3(5, -4, 0), driver.transform.position);
        }
        Assert.True(shiny.isPlaying);
        EngineHost.Run(3);
        Assert.Equal(new[] { "SceneLoading" }, Stage.Loaded);
        Assert.Equal("拼装汽车", SceneMgr.Instance.SceneName);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Builds a tappable grey step box whose CarStepCtrl StepName equals its object name.
    /// </summary>
    private static GameObject Step(string name, float x, float y, Transform parent = null, bool hide = false)
    {
        GameObject go = Stage.Box(name, x, y, 1, 1, "Untagged", parent).gameObject;
        go.AddComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1);
        Scenes.Add<CarStepCtrl>(go, "StepName", name, "IsHide", hide);
        return go;
    }

    [Fact]
    public void CarIsAssembledPaintedAndDecoratedThenConfirmed()
    {
        Stage.Reset();
        Scenes.Camera();
        Stage.Finger();
        Scenes.Go("VoiceManager").AddComponent<VoiceManager>();
        Stage.Particles("Ps_Shiny_Follow");
        GameObject goStep = Scenes.Go("Steps", null, 0, 10);
        GameObject[] panels = { Scenes.Go("Panel1", goStep.transform), Scenes.Go("Panel2", goStep.transform), Scenes.Go("Panel3", goStep.transform) };
        GameObject[] step1 = { Step("Step1_1", -4, 0, panels[0].transform, true), Step("Step1_2", 0, 0, panels[0].transform, true),
            Step("Step1_3", 4, 0, panels[0].transform, true) };
        // Only Step1_1 starts with an enabled collider; the loop below taps the three first-panel
        // steps in order.
        step1[1].GetComponent<Collider2D>().enabled = step1[2].GetComponent<Collider2D>().enabled = false;
        // Step2_i and Step3_i sit at x = 3i - 6 (-3, 0, 3), at y -2 and 2, under the second and
        // third panels, which start hidden.
        for (int i = 1; i <= 3; i++)
        {
            Step("Step2_" + i, i * 3 - 6, -2, panels[1].transform);
            Step("Step3_" + i, i * 3 - 6, 2, panels[2].transform);
        }
        panels[1].SetActive(false);
        panels[2].SetActive(false);
        GameObject[] tops = Enumerable.Range(0, 4).Select(i => Scenes.Go("Top" + i)).ToArray();
        GameObject[] pictures = Enumerable.Range(0, 3).Select(i => Scenes.Go("Picture" + i)).ToArray();
        GameObject[] sprays = Enumerable.Range(0, 3).Select(i => Scenes.Go("Spray" + i, null, -3, -1.6f)).ToArray();
        foreach (GameObject s in sprays) Stage.Particles("Ps", s.transform);
        foreach (GameObject go in tops.Skip(1).Concat(pictures).Concat(sprays)) go.SetActive(false);
        GameObject engine = Scenes.Go("Engine", null, 6, 0), panel = Scenes.Go("SolarPanel", null, 6, 2);
        GameObject enginePos = Scenes.Go("EnginePos", null, 0, -3), topPos = Scenes.Go("TopPos", null, 0, 3), panelPos = Scenes.Go("PanelPos", null, 0, 4);
        GameObject confirm = Step("Confirm", 6, 8);
        Scenes.Add<CarMgr>(Scenes.Go("CarMgr"), "_goStep", goStep, "_carTop", tops, "_carImg", pictures, "_engine", engine, "_carPanel", panel,
            "_enginePos", enginePos, "_carTopPos", topPos, "_carPanelPos", panelPos, "_stepArr", panels, "_step1Arr", step1, "_goPsArr", sprays,
            "_goConfirm", confirm);
        List<string> ends = Stage.Ends();
        EngineHost.Run(1.5f);

        // A tap at the origin is expected to leave the engine unparented. After the three step
        // taps, the engine, top and solar panel rest on their slots and the second panel replaces
        // the first.
        EngineHost.Tap(new Vector2(0, 0));
        Assert.Null(engine.transform.parent);
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Tap(step1[i].transform.position);
            EngineHost.Run(0.6f);
        }
        Assert.Equal(enginePos.transform.position, engine.transform.position);
        Assert.Equal(topPos.transform.position, tops[0].transform.position);
        Assert.Equal(panelPos.transform.position, panel.transform.position);
        Assert.True(panels[1].activeSelf);
        Assert.False(panels[0].activeSelf);

        // (0, -2) hits Step2_2 and shows spray 1. The tap on Step2_3 comes right after and leaves
        // spray 2 hidden, yet after 1.6 s tops 0 and 2 are shown.
        EngineHost.Tap(new Vector2(0, -2));
        Assert.True(sprays[1].activeSelf);
        EngineHost.Tap(new Vector2(3, -2));
        Assert.False(sprays[2].activeSelf);
        EngineHost.Run(1.6f);
        Assert.Equal(new[] { true, false, true, false }, tops.Select(t => t.activeSelf));
        // The confirm step, built at y 8, is expected near y 4. Tapping it opens the third panel,
        // where (0, 2) is Step3_2 and shows picture 1.
        Assert.Equal(4, confirm.transform.position.y, 1);
        EngineHost.Tap(confirm.transform.position);
        EngineHost.Run(1);
        Assert.True(panels[2].activeSelf);
        EngineHost.Tap(new Vector2(0, 2));
        Assert.Equal(new[] { false, true, false }, pictures.Select(p => p.activeSelf));
        EngineHost.Run(1);
        // The second confirm stores Level2 = 1 at once; the level end follows within 4.1 s.
        EngineHost.Tap(confirm.transform.position);
        Assert.Equal(1, PlayerPrefs.GetInt("Level2"));
        EngineHost.Run(4.1f);
        Assert.Single(ends);
        Assert.Empty(EngineHost.Errors);
    }
}
