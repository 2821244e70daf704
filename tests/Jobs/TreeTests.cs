/*
 * Plays the tree level from seed to ending with the real TreeMgr and item scripts. The steps are:
 * drag the seed bag onto soil, drag the can onto the pot, tap four suns, tap the insect, then drag
 * the bird onto each of three pests. The tree armature's last animation name marks each growth
 * stage. Stage.Ends counts the PLAY_GAMEOVER_ANIM message that closes the level. The
 * EngineHost.Run durations are sized to the delays set on the items, such as the 1 s DelayTime.
 */
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;

public class TreeTests
{
    /// <summary>
    /// Builds a kinematic trigger item with particles, a Bone armature and an Animation. It sets
    /// the drop targets, a 1 s DelayTime, a 0.2 s PsDelayTime and the success and fail sound names.
    /// Only the seed bag also gets animation names, Plant then Planted.
    /// </summary>
    private static GameObject Draggable<T>(string name, float x, float y, GameObject[] targets, Transform parent = null) where T : ItemCtrlBase
    {
        BoxCollider2D box = Stage.Box(name, x, y, 1, 1, "Untagged", parent);
        box.isTrigger = true;
        box.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        box.gameObject.AddComponent<UnityEngine.Animation>();
        Stage.Particles("Ps", box.transform);
        Stage.Armature("Bone", box.transform);
        T item = Scenes.Add<T>(box.gameObject, "Targets", targets, "DelayTime", 1f, "PsDelayTime", 0.2f, "AudioEffect", "放置2", "FailAE", "error");
        if (item is SeedBagCtrl bag) bag.AnimNames = new[] { "Plant", "Planted" };
        return box.gameObject;
    }

    /// <summary>
    /// A 1 × 1 box with an armature on the same object, so a test can read what it plays.
    /// </summary>
    private static GameObject Armed(string name, float x, float y, Transform parent = null)
    {
        GameObject go = Stage.Box(name, x, y, 1, 1, "Untagged", parent).gameObject;
        go.AddComponent<UnityArmatureComponent>();
        return go;
    }

    [Fact]
    public void PlantingWateringSunsAndPestsGrowTheTreeToTheEnd()
    {
        Stage.Reset();
        Scenes.Camera().orthographicSize = 10;
        Scenes.Go("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        Stage.Finger();
        Scenes.Go("VoiceManager").AddComponent<VoiceManager>();
        ParticleSystem circle = Stage.Particles("Ps_Shiny_Circle"), shinySun = Stage.Particles("Ps_Shiny_Sun");
        Stage.Box("Ground", 0, -7, 30, 1);
        // Rock is not among the bag's targets, so dropping there tests the failure path.
        GameObject soil = Armed("Soil", 0, -3), rock = Armed("Rock", -6, -3), pot = Stage.Box("Pot", 3, -3).gameObject;
        GameObject bag = Draggable<SeedBagCtrl>("SeedBag", 6, 0, new[] { soil });
        GameObject can = Draggable<DropWaterCtrl>("Can", 6, 3, new[] { pot });
        can.SetActive(false);
        GameObject water = Scenes.Go("Water");
        UnityArmatureComponent tree = Stage.Armature("Tree", null, 0, 5);
        // Suns spawn from this prefab. The Sun tag lets the test find them, and the Rigidbody2D's
        // simulated flag tells falling suns from tapped ones.
        GameObject sunPrefab = EngineHost.Prefab(() =>
        {
            GameObject sun = Scenes.Go("Sun");
            sun.tag = "Sun";
            CircleCollider2D c = sun.AddComponent<CircleCollider2D>();
            c.isTrigger = true;
            sun.AddComponent<Rigidbody2D>();
            sun.AddComponent<SunCtrl>();
            return sun;
        });
        GameObject insect = Stage.Box("虫子", 0, 2).gameObject;
        insect.SetActive(false);
        GameObject catchInsect = Scenes.Go("CatchInsect");
        GameObject[] pests = { Armed("Pest1", -4, 2, catchInsect.transform), Armed("Pest2", 0, 2, catchInsect.transform), Armed("Pest3", 4, 2, catchInsect.transform) };
        GameObject bird = Draggable<BirdCtrl>("Bird", 0, -5, pests, catchInsect.transform);
        catchInsect.SetActive(false);
        Scenes.Add<TreeMgr>(Scenes.Go("TreeMgr"), "_dropSeed", bag, "_dropWater", can, "_waterGo", water, "_treeBone", tree, "_preSun", sunPrefab,
            "_goInsect", insect, "_goCatchInsect", catchInsect);
        List<string> ends = Stage.Ends();
        EngineHost.Frame();

        // A wrong drop spawns the error effect, and within a second the bag is back at its start,
        // (6, 0).
        Stage.DragTo(bag, rock.transform.position);
        Assert.NotNull(GameObject.Find("error"));
        EngineHost.Run(1);
        Assert.Equal(new Vector3(6, 0, 0), bag.transform.position);
        // On soil, Plant is playing after 0.75 s and Planted 0.8 s later. The bag then hides and
        // the can becomes active.
        Stage.DragTo(bag, soil.transform.position);
        EngineHost.Run(0.75f);
        Assert.Equal("Plant", Stage.Anim(soil.GetComponent<UnityArmatureComponent>()));
        EngineHost.Run(0.8f);
        Assert.Equal("Planted", Stage.Anim(soil.GetComponent<UnityArmatureComponent>()));
        Assert.False(bag.activeSelf);
        Assert.True(can.activeSelf);

        Stage.DragTo(can, pot.transform.position);
        EngineHost.Run(2.7f);
        Assert.False(water.activeSelf);
        Assert.Equal("Step1ToStep2", Stage.Anim(tree));
        Assert.True(circle.isPlaying);
        EngineHost.Run(1);
        Assert.Equal("Step2Idle", Stage.Anim(tree));
        // Exactly one sun spawns after the tree grows. Left alone for 6 s it is destroyed and
        // _sunCount stays 0.
        GameObject firstSun = GameObject.FindGameObjectsWithTag("Sun").Single();
        EngineHost.Run(6);
        Assert.True(firstSun == null);
        Assert.Equal(0, Scenes.Get<int>(Object.FindObjectOfType(typeof(TreeMgr)), "_sunCount"));

        // Each tap freezes the sun (simulated off), destroys it within 1.1 s and plays the sun
        // effect. Four collected suns move the tree to Step2ToStep3.
        for (int i = 0; i < 4; i++)
        {
            EngineHost.Run(0.3f);
            GameObject sun = GameObject.FindGameObjectsWithTag("Sun").Single(s => s.GetComponent<Rigidbody2D>().simulated);
            EngineHost.Tap(sun.transform.position);
            Assert.False(sun.GetComponent<Rigidbody2D>().simulated);
            EngineHost.Run(1.1f);
            Assert.True(sun == null);
            Assert.True(shinySun.isPlaying);
        }
        EngineHost.Run(1.1f);
        Assert.Equal("Step2ToStep3", Stage.Anim(tree));
        EngineHost.Run(3.1f);
        Assert.True(insect.activeSelf);
        // Tapping the insect hides it and activates the CatchInsect group holding the bird and
        // pests.
        EngineHost.Tap(insect.transform.position);
        Assert.True(catchInsect.activeSelf);
        Assert.False(insect.activeSelf);

        foreach (GameObject pest in pests)
        {
            // Each drop plays Eat on the bird and Hit on the pest. 1.7 s later the pest is gone
            // and the bird is back near y −5.
            Stage.DragTo(bird, pest.transform.position);
            Assert.Equal("Eat", Stage.Anim(bird.GetComponentInChildren<UnityArmatureComponent>()));
            Assert.Equal("Hit", Stage.Anim(pest.GetComponent<UnityArmatureComponent>()));
            EngineHost.Run(1.7f);
            Assert.True(pest == null);
            Assert.Equal(-5, bird.transform.position.y, 1);
        }
        Assert.False(catchInsect.activeSelf);
        EngineHost.Run(2.1f);
        Assert.Equal("Step3ToStep4Idle", Stage.Anim(tree));
        // Level5 is stored as 1 on reaching the last stage, but the end message comes only within
        // the following 4 s.
        Assert.Equal(1, PlayerPrefs.GetInt("Level5"));
        Assert.Empty(ends);
        EngineHost.Run(4);
        Assert.Single(ends);
        Assert.Empty(EngineHost.Errors);
    }
}
