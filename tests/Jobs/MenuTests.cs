/*
 * Tests the menu features. These are the more-games slots and panel filled from a channel-specific
 * SpreadUIList, the UIMoreMgr fan-out, the exit dialog opened by Escape, the about, contact and
 * rate actions, and the mini-game buttons. Store, URL and quit actions are read back from
 * EngineHost.Records or EngineHost.AndroidCalls. Several parts reset the stage and rebuild their
 * objects before running.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Resets the stage, then adds a config set to the given channel. The returned component is
    /// used to read that channel's SpreadUIList.
    /// </summary>
    private static UIMoreGameConfig Config(UIMoreGameConfig.Config channel)
    {
        Stage.Reset();
        return Scenes.Add<UIMoreGameConfig>(Scenes.Go("Config"), "CurrentConfig", channel);
    }

    /// <summary>
    /// Each slot gets an Icon image and a Ps particle system and starts inactive. The manager is
    /// expected to activate, rename and place the slots it fills.
    /// </summary>
    private static GameObject[] Slots(int count, Transform canvas) => Enumerable.Range(0, count).Select(i =>
    {
        GameObject slot = Scenes.Ui("Slot" + i, canvas);
        Scenes.Ui<Image>("Icon", slot.transform);
        Stage.Particles("Ps", slot.transform);
        slot.SetActive(false);
        return slot;
    }).ToArray();

    [Fact]
    public void MoreGamesFillSlotsAndPanelFromTheChannelListAndOpenStorePages()
    {
        // Each channel has its own list: the Vivo list's third entry and the XiaoMi list's first
        // are told apart by package name.
        Assert.Equal("com.example.blocks", Config(UIMoreGameConfig.Config.Vivo).SpreadUIList[2].Packname);
        Assert.Equal("com.example.painter", Config(UIMoreGameConfig.Config.XiaoMi).SpreadUIList[0].Packname);
        Config(UIMoreGameConfig.Config.Vivo);
        Transform canvas = Scenes.Ui("Canvas").transform;
        UI_More more = Scenes.Go("More").AddComponent<UI_More>();
        GameObject[] few = Slots(4, canvas);
        Scenes.Add<UIMoreGameItemMgr>(Scenes.Go("Items"), "_items", few, "_uiMore", more, "_btnMorePanel", Scenes.Button("BtnPanel", canvas),
            "_moreGamePanel", Scenes.Go("Panel"));
        EngineHost.Frame();
        MessageCenter.DispatchMessage("ShowMoreGameItem");
        EngineHost.Run(2);
        // With the Vivo channel and four slots, no slot is shown two seconds after
        // ShowMoreGameItem.
        Assert.All(few, s => Assert.False(s.activeSelf));

        var config = Config(UIMoreGameConfig.Config.Oppo);
        canvas = Scenes.Ui("Canvas").transform;
        more = Scenes.Go("More").AddComponent<UI_More>();
        GameObject[] slots = Slots(3, canvas);
        GameObject panel = Scenes.Ui("Panel", canvas);
        panel.SetActive(false);
        Scenes.Add<UIMoreGameItemMgr>(Scenes.Go("Items"), "_items", slots, "_uiMore", more, "_btnMorePanel", Scenes.Button("BtnPanel", canvas),
            "_moreGamePanel", panel);
        GameObject item = EngineHost.Prefab(() =>
        {
            GameObject go = Scenes.Ui("Item");
            Scenes.Ui<Text>("Name", go.transform);
            Scenes.Ui<Image>("Icon", go.transform);
            return go;
        });
        RectTransform container = Scenes.Ui("Container", panel.transform).GetComponent<RectTransform>();
        GameObject group = Scenes.Ui("Group", container);
        Scenes.Add<UIMoreGamePanelMgr>(panel, "_container", container.gameObject, "_groupContainer", group, "_preItem", item, "_uiMore", more,
            "_btnBack", Scenes.Button("Back", panel.transform));
        EngineHost.Frame();
        MessageCenter.DispatchMessage("ShowMoreGameItem");
        EngineHost.Run(2);
        // With Oppo and three slots, all three are expected to fill. Three distinct names show
        // that no game fills two slots.
        Assert.Equal(3, slots.Select(s => s.name).Distinct().Count());
        for (int i = 0; i < 3; i++)
        {
            SpreadUINode game = config.SpreadUIList.Single(g => g.Name == slots[i].name);
            Assert.True(slots[i].activeSelf);
            // Slot i sits at y 140 * (i + 1), so the three filled slots stack at 140, 280 and 420.
            // Each slot shows its game's Sprite.
            Assert.Equal(140 * (i + 1), slots[i].transform.localPosition.y, 0);
            Assert.Equal(game.Sprite, slots[i].transform.Find("Icon").GetComponent<Image>().sprite.name);
        }
        EngineHost.Click(slots[1]);
        // Clicking a slot records a store call ending in that game's package name plus a closing
        // parenthesis, and starts the slot's particles.
        Assert.EndsWith(config.SpreadUIList.Single(g => g.Name == slots[1].name).Packname + ")", EngineHost.Records.Last());
        Assert.True(slots[1].GetComponentInChildren<ParticleSystem>().isPlaying);

        EngineHost.Click(GameObject.Find("Canvas/BtnPanel"));
        EngineHost.Frame();
        // The panel lists every game in the Oppo list, in list order, by GlobalName. The list has
        // four games because exactly four children are compared.
        Assert.Equal(config.SpreadUIList.Select(g => g.GlobalName), Enumerable.Range(0, 4).Select(i => group.transform.GetChild(i).Find("Name").GetComponent<Text>().text));
        // For these four games the container is expected to be 100 + 2 * 450 = 1000 wide.
        Assert.Equal(100 + 2 * 450, container.sizeDelta.x);
        EngineHost.Click(group.transform.GetChild(3).gameObject);
        // The fourth panel item calls RateUs with an empty first argument and its package name.
        Assert.Equal("Android currentActivity.RateUs(, com.example.chef)", EngineHost.Records.Last());
        EngineHost.Click(GameObject.Find("Canvas/Panel/Back"));
        Assert.False(panel.activeSelf);
        EngineHost.Click(GameObject.Find("Canvas/BtnPanel"));
        EngineHost.Frame();
        // Opening the panel again must not add more items: the group still has four children.
        Assert.Equal(4, group.transform.childCount);

        // T0 and T1 sit 200 and 400 up. These are the positions the two items move to when the
        // menu opens.
        Transform[] targets = { Scenes.Go("T0", canvas, 0, 200).transform, Scenes.Go("T1", canvas, 0, 400).transform };
        Transform[] items = { Scenes.Go("I0", canvas).transform, Scenes.Go("I1", canvas).transform };
        GameObject menu = Scenes.Button("Menu", canvas).gameObject;
        Scenes.Add<UIMoreMgr>(menu, "_trans", targets, "_Items", items);
        EngineHost.Frame();
        // Items start at zero scale. One click moves them to their targets at full scale within
        // 0.6 s, and the next click takes them back to the origin at zero scale.
        Assert.Equal(Vector3.zero, items[1].localScale);
        EngineHost.Click(menu);
        EngineHost.Run(0.6f);
        Assert.Equal(new Vector3(0, 400, 0), items[1].localPosition);
        Assert.Equal(Vector3.one, items[1].localScale);
        EngineHost.Click(menu);
        EngineHost.Run(0.6f);
        Assert.Equal(Vector3.zero, items[1].localPosition);
        Assert.Equal(Vector3.zero, items[1].localScale);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void EscapeShowsTheExitDialogWhichPromotesAGameResumesOrQuits()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("Chinese");
        GameObject dialog = Scenes.Ui("ExitCanvas");
        dialog.AddComponent<CanvasScaler>();
        GameObject ui = Scenes.Ui("ExitUI", dialog.transform);
        Button go = Scenes.Button("Go", ui.transform);
        UI_ExitGame exit = Scenes.Add<UI_ExitGame>(dialog, "objExitUI", ui, "_imgs", new[] { Scenes.Ui<Image>("退出提示", ui.transform) },
            "_gameIcon", Scenes.Ui<Image>("Icon", ui.transform), "_btnGo", go);
        Scenes.Button("Close", ui.transform).onClick.AddListener(exit.Close);
        Scenes.Button("Quit", ui.transform).onClick.AddListener(exit.ExitGame);
        ui.SetActive(false);
        // A second UI_ExitGame is added beside the first. After a frame its object compares equal
        // to null, so it was destroyed and only the first dialog remains.
        GameObject second = Scenes.Go("Second");
        second.AddComponent<CanvasScaler>();
        second.AddComponent<UI_ExitGame>();
        EngineHost.Frame();
        Assert.True(second == null);

        // Escape shows the dialog and stops time. In landscape the scaler's reference resolution
        // is 1920 x 1080.
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Frame();
        Assert.True(ui.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new Vector2(1920, 1080), dialog.GetComponent<CanvasScaler>().referenceResolution);
        Assert.Equal("退出提示", GameObject.Find("ExitCanvas/ExitUI/退出提示").GetComponent<Image>().sprite.name);
        // _index picks the promoted game. The icon sprite and the Go button's RateUs record both
        // follow that entry.
        SpreadUINode game = exit.SpreadUIList[Scenes.Get<int>(exit, "_index")];
        Assert.Equal(game.Sprite, GameObject.Find("ExitCanvas/ExitUI/Icon").GetComponent<Image>().sprite.name);
        EngineHost.Click(go.gameObject);
        Assert.Equal("Android currentActivity.RateUs(, " + game.Packname + ")", EngineHost.Records.Last());
        // Close restores time and hides the dialog.
        EngineHost.Click(GameObject.Find("ExitCanvas/ExitUI/Close"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(ui.activeSelf);

        // After the screen turns to portrait, Show swaps the reference to 1080 x 1920. Quit then
        // records Application.Quit.
        Screen.orientation = ScreenOrientation.Portrait;
        exit.Show();
        Assert.Equal(new Vector2(1080, 1920), dialog.GetComponent<CanvasScaler>().referenceResolution);
        EngineHost.Click(GameObject.Find("ExitCanvas/ExitUI/Quit"));
        Assert.Equal("Application.Quit", EngineHost.Records.Last());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AboutContactAndRateAnswersCallTheActivityAndResumeTime()
    {
        Stage.Reset();
        Transform canvas = Scenes.Ui("Canvas").transform;
        Scenes.Button("关于我们", canvas);
        Scenes.Button("隐私协议", canvas);
        GameObject scroll = Scenes.Ui("Scroll", canvas);
        scroll.SetActive(false);
        // With IsShowXieYi set, the 隐私协议 button opens the scroll and Close hides it again. 关于我们
        // records an OpenURL call for an http address.
        Scenes.Add<UIAboutUsMgr>(Scenes.Go("About"), "_btnClose", Scenes.Button("Close", canvas), "_goScroll", scroll, "IsShowXieYi", true);
        UI_ContactUs contact = Scenes.Go("Contact").AddComponent<UI_ContactUs>();
        UI_LikeUs like = Scenes.Go("Like").AddComponent<UI_LikeUs>();
        EngineHost.Frame();
        EngineHost.Click(GameObject.Find("Canvas/关于我们"));
        Assert.StartsWith("OpenURL http", EngineHost.Records.Last());
        EngineHost.Click(GameObject.Find("Canvas/隐私协议"));
        Assert.True(scroll.activeSelf);
        EngineHost.Click(GameObject.Find("Canvas/Close"));
        Assert.False(scroll.activeSelf);
        // Each answer runs with time forced to 0 and must set it back to 1. Only three of the five
        // make Android calls, in the order SendEmail, SendQQMsg, RateMe.
        foreach (System.Action answer in new System.Action[] { contact.SendEmail, contact.SendQQ, contact.Back, like.LikeUs, like.DontLikeUs })
        {
            Time.timeScale = 0;
            answer();
            Assert.Equal(1, Time.timeScale);
        }
        Assert.Equal(new[] { "SendEmail", "SendQQMsg", "RateMe" }, EngineHost.AndroidCalls);

        Stage.Reset();
        canvas = Scenes.Ui("Canvas").transform;
        Scenes.Button("关于我们", canvas);
        Scenes.Button("隐私协议", canvas);
        scroll = Scenes.Ui("Scroll", canvas);
        scroll.SetActive(false);
        // Without IsShowXieYi, the same privacy click leaves the scroll hidden.
        Scenes.Add<UIAboutUsMgr>(Scenes.Go("About"), "_btnClose", Scenes.Button("Close", canvas), "_goScroll", scroll);
        EngineHost.Frame();
        EngineHost.Click(GameObject.Find("Canvas/隐私协议"));
        Assert.False(scroll.activeSelf);
    }

    [Fact]
    public void MiniGameMenuLoadsEachMiniGameThroughTheLoadingScreen()
    {
        // Each mini game gets a fresh stage, with the entrance loaded and SceneLoading registered
        // as its builder.
        foreach (string scene in new[] { "忍者小游戏", "药丸小游戏", "miniStopCarSmallGame" })
        {
            Stage.Reset();
            Stage.Builders["SceneLoading"] = Scenes.Loading;
            Stage.Load("游戏入口", () =>
            {
                Transform canvas = Scenes.Ui("Canvas").transform;
                Scenes.Add<UIMiniGameMgr>(canvas.gameObject, "_btnGame1", Scenes.Button("忍者小游戏", canvas),
                    "_btnGame2", Scenes.Button("药丸小游戏", canvas), "_btnGame3", Scenes.Button("miniStopCarSmallGame", canvas));
            });
            EngineHost.Frame();
            EngineHost.Click(GameObject.Find("Canvas/" + scene));
            // An object named 按钮 is expected right after the click, before the loading screen
            // runs.
            Assert.NotNull(GameObject.Find("按钮"));
            Stage.RunUntilScene(scene, 6);
            // SceneLoading is the second load, between the entrance and the mini game.
            Assert.Equal("SceneLoading", Stage.Loaded[1]);
        }
    }
}
