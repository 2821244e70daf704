/*
 * Covers the two garbage levels. The sorting test shows the tip cards with their voice lines,
 * chains dragged items through a LineRenderer and checks that a chain of three items of one type
 * opens its bin, then steps through the levels on FinishOne messages. The power test taps buttons
 * once falling power items reach them, filling a progress bar to 17, then checks that bar on a
 * sprite and on a UI Image.
 */
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarbageTests
{
    /// <summary>
    /// Items are on layer 8, matching the 1 &lt;&lt; 8 GridMask, at half scale with a particle
    /// child; _itemMaxCount is 3.
    /// </summary>
    private static SelectGarbage Item(string name, int type, float x, Transform level)
    {
        GameObject go = Stage.Box(name, x, 0, 1, 1, "Untagged", level).gameObject;
        go.layer = 8;
        go.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        Stage.Particles("Ps", go.transform);
        return Scenes.Add<SelectGarbage>(go, "GbType", type, "_itemMaxCount", 3, "GridMask", (LayerMask)(1 << 8), "Target", new Vector3(0, -4, 0));
    }

    [Fact]
    public void SortingShowsTheCardsAndSendsThreeDraggedItemsOfOneTypeToTheirBin()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("English", true);
        Stage.Basics();
        LineRenderer line = Scenes.Go("Line").AddComponent<LineRenderer>();
        Transform canvas = Scenes.Ui("Canvas").transform;
        GameObject mask = Scenes.Button("Mask", canvas).gameObject;
        GameObject[] cards = Enumerable.Range(0, 3).Select(i => Scenes.Ui("Card" + i, canvas)).ToArray();
        foreach (GameObject c in cards) c.transform.localPosition = new Vector3(0, 1200, 0);
        GameObject[] pictures = Enumerable.Range(0, 9).Select(i => Scenes.Ui("Picture" + i, canvas)).ToArray();
        foreach (GameObject p in pictures) p.SetActive(false);
        Scenes.Add<GarbageUITips>(Scenes.Go("Tips"), "_goMask", mask, "_btnTips", Scenes.Button("BtnTips", canvas), "_tipsUI", cards,
            "_items", pictures, "_txtTitles", new[] { Scenes.Ui<Text>("餐厨垃圾", canvas) });
        mask.SetActive(false);
        GameObject[] levels = { Scenes.Go("Level1"), Scenes.Go("Level2"), Scenes.Go("Level3") };
        levels[1].SetActive(false);
        levels[2].SetActive(false);
        // A, B, C and E are type 0 at x -3, -1, 1 and 5; D is type 1 at 3. Bin 0 is at x -2 and
        // bin 1 at x 2.
        SelectGarbage[] items = { Item("A", 0, -3, levels[0].transform), Item("B", 0, -1, levels[0].transform), Item("C", 0, 1, levels[0].transform),
            Item("D", 1, 3, levels[0].transform), Item("E", 0, 5, levels[0].transform) };
        Scenes.Add<GarbageManager>(Scenes.Go("GarbageManager"), "_levels", levels);
        UnityArmatureComponent[] boxes = { Stage.Armature("Box0", null, -2, -4), Stage.Armature("Box1", null, 2, -4) };
        Scenes.Add<GarbageBox>(boxes[0].gameObject, "Type", 0);
        Scenes.Add<GarbageBox>(boxes[1].gameObject, "Type", 1);
        List<string> ends = Stage.Ends();
        EngineHost.Frame();

        MessageCenter.DispatchMessage("ShowGarbageTips");
        EngineHost.Run(2.2f);
        Assert.True(mask.activeSelf);
        // In English the title text becomes Food Waste. The voice then steps through the expected
        // clips, and after about 16 s the mask hides and the cards return to y 1200.
        Assert.Equal(0, cards[0].transform.localPosition.y, 1);
        Assert.True(pictures[0].activeSelf);
        Assert.Equal("Food Waste", GameObject.Find("Canvas/餐厨垃圾").GetComponent<Text>().text);
        AudioSource voice = VoiceManager.Instance.GetComponent<AudioSource>();
        Assert.Equal("果皮、鸡蛋属于餐厨垃圾", voice.clip.name);
        EngineHost.Run(8);
        Assert.Equal("油漆、灯泡、电池属于有害垃圾", voice.clip.name);
        EngineHost.Run(6);
        Assert.False(mask.activeSelf);
        Assert.All(cards, c => Assert.Equal(1200, c.transform.localPosition.y, 1));
        Assert.Equal("把同类型的垃圾连接起来吧", voice.clip.name);
        // The tips button reopens the tips on the last picture, and a click on the mask closes
        // them.
        EngineHost.Click(GameObject.Find("Canvas/BtnTips"));
        EngineHost.Run(2.5f);
        Assert.True(mask.activeSelf && pictures[8].activeSelf);
        EngineHost.Click(mask);
        EngineHost.Run(2);
        Assert.False(mask.activeSelf);

        // A chain ending on D, of type 1: D keeps its collider and scale, A keeps its collider,
        // and 0.6 s later A is back to scale 0.5.
        Drag(items[0], items[4], items[3]);
        Assert.True(items[3].GetComponent<Collider2D>().enabled);
        Assert.Equal(0.5f, items[3].transform.localScale.x, 2);
        Assert.True(items[0].GetComponent<Collider2D>().enabled);
        EngineHost.Run(0.6f);
        Assert.Equal(0.5f, items[0].transform.localScale.x, 2);

        // Three type-0 items in a row: the line holds their three positions, bin 0 opens and bin 1
        // does not. 0.6 s later A, B and C are destroyed while D and E stay.
        Drag(items[0], items[1], items[2]);
        Assert.Equal(new Vector3[] { new Vector3(-3, 0, 0), new Vector3(-1, 0, 0), new Vector3(1, 0, 0) }, Scenes.Get<Vector3[]>(line, "positions").Distinct());
        EngineHost.Run(0.6f);
        Assert.Equal("Open", Stage.Anim(boxes[0]));
        Assert.Null(Stage.Anim(boxes[1]));
        EngineHost.Run(0.6f);
        Assert.True(items.Take(3).All(i => i == null));
        Assert.True(items[3] != null && items[4] != null);

        // Eight FinishOne messages, each followed by 2.1 s, show Level2 from the second to the
        // fourth and Level3 from the fifth. Level1 is saved afterwards, and the end follows.
        for (int i = 1; i < 9; i++)
        {
            MessageCenter.DispatchMessage("FinishOne", new MessageEntity(null, 1));
            EngineHost.Run(2.1f);
            Assert.Equal(i >= 2 && i < 5, levels[1].activeSelf);
            Assert.Equal(i >= 5, levels[2].activeSelf);
        }
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
        EngineHost.Run(2);
        Assert.Single(ends);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Presses on the first item, then moves over every item of the path, the first included, one
    /// frame each.
    /// </summary>
    private static void Drag(params SelectGarbage[] path)
    {
        EngineHost.Press(path[0].transform.position);
        EngineHost.Frame();
        foreach (SelectGarbage item in path)
        {
            EngineHost.MoveTo(item.transform.position);
            EngineHost.Frame();
        }
        EngineHost.Release();
        EngineHost.Frame();
    }
}

public class GarbagePowerTests
{
    [Fact]
    public void TappedPowerItemsFillTheBarUntilTheLevelEnds()
    {
        Stage.Reset();
        Stage.Basics();
        GameObject tips = Scenes.Go("Tips");
        GameObject all = Scenes.Go("All", tips.transform);
        UnityArmatureComponent tipsBone = Stage.Armature("Bone", all.transform);
        all.SetActive(false);
        Scenes.Add<GarbagePowerTips>(tips, "_goAll", all);
        ParticleSystem miss = Stage.Particles("Ps_Miss"), missFlash = Stage.Particles("Miss闪电"), flash = Stage.Particles("闪电");
        SpriteRenderer bar = Scenes.Go("Bar").AddComponent<SpriteRenderer>();
        bar.sprite = Resources.Load<Sprite>("LanguageLocalization/Sprites/CNSprite/UI/暂停菜单");
        Scenes.Add<MainCommonProgress>(bar.gameObject, "_sr", bar, "MaxProgress", 17f);
        var buttons = new List<ButtonCol>();
        var points = new List<GameObject>();
        var prefabs = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            // Four trigger buttons sit at x -3, -1, 1, 3 on layer 9, matching ButtonClickCtrl's 1
            // << 9 mask, each with a hit and an empty particle system. A spawn point sits above
            // each, at y 3.
            BoxCollider2D box = Stage.Box("Button" + i, i * 2 - 3, 0, 1, 1, "PowerButton");
            box.isTrigger = true;
            box.gameObject.layer = 9;
            box.gameObject.AddComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1);
            buttons.Add(Scenes.Add<ButtonCol>(box.gameObject, "_ps", Stage.Particles("Ps", box.transform), "_emptyPs", Stage.Particles("Empty", box.transform)));
            points.Add(Scenes.Go("Point" + i, null, i * 2 - 3, 3));
            // Each prefab factory builds a tagged Power item with a small circle collider and weak
            // gravity.
            prefabs.Add(EngineHost.Prefab(() =>
            {
                GameObject item = Scenes.Go("Power");
                item.tag = "Power";
                item.AddComponent<CircleCollider2D>().radius = 0.3f;
                item.AddComponent<Rigidbody2D>().gravityScale = 0.2f;
                item.AddComponent<GarbagePowerItem>();
                return item;
            }));
        }
        Scenes.Add<ButtonClickCtrl>(Scenes.Go("Click"), "CurLayer", (LayerMask)(1 << 9));
        GarbagePowerMgr mgr = Scenes.Add<GarbagePowerMgr>(Scenes.Go("Mgr"), "_powers", prefabs.ToArray(), "_points", points.ToArray(),
            "_btnArr", buttons.Select(b => b.gameObject).ToArray());
        List<string> ends = Stage.Ends();

        MessageCenter.DispatchMessage("ShowPowerTips");
        Assert.True(all.activeSelf);
        Assert.Equal("Idle", Stage.Anim(tipsBone));
        EngineHost.Run(1.1f);
        Assert.False(all.activeSelf);
        // Tapping an empty button plays its Empty particles and creates the expected named object.
        EngineHost.Tap(buttons[0].transform.position);
        Assert.True(buttons[0].transform.Find("Empty").GetComponent<ParticleSystem>().isPlaying);
        Assert.NotNull(GameObject.Find("失败"));
        // No item exists after 10.5 s, but one does by 11 s; 3 s later the miss effects play and
        // _count is still 0.
        EngineHost.Run(10.5f);
        Assert.Null(Object.FindObjectOfType(typeof(GarbagePowerItem)));
        EngineHost.Run(0.5f);
        Assert.NotNull(Object.FindObjectOfType(typeof(GarbagePowerItem)));
        EngineHost.Run(3);
        Assert.True(miss.isPlaying && missFlash.isPlaying);
        Assert.Equal(0, Scenes.Get<int>(mgr, "_count"));

        int collected = 0;
        // t grows by one Step on every pass, taps included, so it bounds the number of passes
        // rather than timing them exactly. A pass taps the first button holding an item, expecting
        // the item destroyed and the flash playing; otherwise it advances one frame.
        for (float t = 0; t < 60 && PlayerPrefs.GetInt("Level3") == 0; t += EngineHost.Step)
        {
            ButtonCol full = buttons.FirstOrDefault(b => b.IsCol && b.Item != null);
            if (full == null)
            {
                EngineHost.Frame();
                continue;
            }
            GameObject item = full.Item;
            EngineHost.Tap(full.transform.position);
            Assert.True(item == null);
            Assert.True(flash.isPlaying);
            collected++;
        }
        // The count stops at exactly 17, the MaxProgress, though taps may exceed it, and every
        // button collider is off.
        Assert.Equal(1, PlayerPrefs.GetInt("Level3"));
        Assert.Equal(17, Scenes.Get<int>(mgr, "_count"));
        Assert.True(collected >= 17);
        Assert.All(buttons, b => Assert.False(b.GetComponent<Collider2D>().enabled));
        int flying = GameObject.FindGameObjectsWithTag("Power").Length;
        EngineHost.Run(2.5f);
        Assert.Single(ends);
        Assert.True(GameObject.FindGameObjectsWithTag("Power").Length <= flying);
        // The bar's rect is expected to be the full texture height. One frame later the earlier
        // sprite is destroyed and a new one is assigned.
        Assert.Equal(bar.sprite.texture.height, bar.sprite.rect.height);
        Sprite shown = bar.sprite;
        EngineHost.Frame();
        Assert.True(shown == null && bar.sprite != null);

        // On an Image, progress 5 of 10 is expected to give a width of half the texture width.
        Image img = Scenes.Ui<Image>("UiBar");
        img.sprite = bar.sprite;
        MainCommonProgress ui = Scenes.Add<MainCommonProgress>(img.gameObject, "_img", img, "MaxProgress", 10f, "IsUI", true);
        ui.SetProgress(5);
        EngineHost.Run(1.5f);
        Assert.Equal(img.sprite.texture.width / 2f, img.GetComponent<RectTransform>().sizeDelta.x, 0);
        Assert.Empty(EngineHost.Errors);
    }
}
