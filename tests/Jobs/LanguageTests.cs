/*
 * Builds an entrance scene by hand and checks that the chosen language reaches every
 * language-dependent part: the toggles, localized strings, the CN or ENG item sets, voice mute,
 * texts and sprites. BuildEntrance serves as the first load callback and as the registered builder
 * for 游戏入口. Each language switch therefore reloads a scene with the same objects. The test then
 * reads Stage.Loaded to count reloads and asserts on the rebuilt objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests
{
    /// <summary>
    /// Every call creates fresh objects. The language argument is only the manager's starting
    /// value: after ENG is picked, the reload still passes Chinese, yet the test expects English,
    /// so the choice made earlier in the run must outlast the reload.
    /// </summary>
    private static void BuildEntrance(LanguageMgr.Language language)
    {
        Scenes.Add<LanguageMgr>(Scenes.Go("LanguageMgr"), "CurrentLanguage", language);
        Scenes.Go("VoiceManager").AddComponent<VoiceManager>();
        Transform canvas = Scenes.Ui("Canvas").transform;
        Toggle cn = Scenes.Ui<Toggle>("CN", canvas), eng = Scenes.Ui<Toggle>("ENG", canvas);
        UI_LanguageMgr mgr = Scenes.Add<UI_LanguageMgr>(canvas.gameObject, "_imgs", new[] { Scenes.Ui<Image>("语言", canvas) },
            "_togCN", cn, "_togENG", eng);
        // The listeners call the manager only on a change to on. A toggle being switched off
        // therefore calls nothing.
        cn.onValueChanged.AddListener(on => { if (on) mgr.SetChinese(); });
        eng.onValueChanged.AddListener(on => { if (on) mgr.SetEnglish(); });
        Scenes.Add<EntranceItemLangMgr>(Scenes.Go("Items"), "CNItems", new[] { Scenes.Go("CNItem") }, "ENGItems", new[] { Scenes.Go("ENGItem") });
        // Seven pill images are built. Pill2 is the one later compared with the 暂停 sprite in both
        // languages.
        Image[] pill = new Image[7];
        for (int i = 0; i < 7; i++) pill[i] = Scenes.Ui<Image>("Pill" + i, canvas);
        Scenes.Add<PillIsChanese>(Scenes.Go("PillLang"), "images", pill);
        Scenes.Add<MiniStopIsChinese>(Scenes.Go("StopLang"), "texts", new[] { Scenes.Ui<Text>("目标车辆", canvas) },
            "images1", Scenes.Ui<Image>("I1", canvas), "images2", Scenes.Ui<Image>("I2", canvas), "images3", Scenes.Ui<Image>("I3", canvas));
    }

    [Fact]
    public void LanguageIsSetOnceARunAndTheTogglesSwitchItAndReloadTheScene()
    {
        Stage.Reset();
        Stage.Load("游戏入口", () => BuildEntrance(LanguageMgr.Language.Chinese));
        // Registering the same builder makes every reload of 游戏入口 rebuild this scene. The argument
        // stays Chinese, so any English seen after a reload comes from state kept across loads.
        Stage.Builders["游戏入口"] = () => BuildEntrance(LanguageMgr.Language.Chinese);
        EngineHost.Frame();
        Assert.True(GameObject.Find("Canvas/CN").GetComponent<Toggle>().isOn);
        Assert.Equal("种树", LanguageLocalization.GetLanguage("种树"));
        Assert.NotNull(GameObject.Find("CNItem"));
        Assert.Null(GameObject.Find("ENGItem"));
        Assert.False(VoiceManager.Instance.GetComponent<AudioSource>().mute);
        Assert.Equal("目标车辆", GameObject.Find("Canvas/目标车辆").GetComponent<Text>().text);
        Sprite cnPause = GameObject.Find("Canvas/Pill2").GetComponent<Image>().sprite;
        Assert.Same(LanguageLocalization.GetSprite("暂停"), cnPause);
        Assert.Same(LanguageLocalization.GetSprite("SC过关"), GameObject.Find("Canvas/I3").GetComponent<Image>().sprite);

        // Two clicks on CN while it is already on must not reload: after a frame Stage.Loaded
        // still holds a single entry.
        EngineHost.Click(GameObject.Find("Canvas/CN"));
        EngineHost.Click(GameObject.Find("Canvas/CN"));
        EngineHost.Frame();
        Assert.Single(Stage.Loaded);
        // Picking ENG reloads the entrance within 0.1 s, giving two entries, and the rebuilt scene
        // shows English strings, the ENG items and a muted voice source.
        EngineHost.Click(GameObject.Find("Canvas/ENG"));
        EngineHost.Run(0.1f);
        Assert.Equal(new[] { "游戏入口", "游戏入口" }, Stage.Loaded);
        Assert.False(LanguageLocalization.IsChinese);
        Assert.True(GameObject.Find("Canvas/ENG").GetComponent<Toggle>().isOn);
        Assert.Equal("Planting Trees", LanguageLocalization.GetLanguage("种树"));
        Assert.Equal("Let us keep going!", LanguageLocalization.GetSubtitle("结尾漫画2"));
        Assert.NotNull(GameObject.Find("ENGItem"));
        Assert.Null(GameObject.Find("CNItem"));
        Assert.True(VoiceManager.Instance.GetComponent<AudioSource>().mute);
        Assert.Equal("Target Cars", GameObject.Find("Canvas/目标车辆").GetComponent<Text>().text);
        // The image's sprite object changes with the language, and GetSprite for the same key now
        // returns the English one.
        Assert.NotSame(cnPause, GameObject.Find("Canvas/Pill2").GetComponent<Image>().sprite);
        Assert.Same(LanguageLocalization.GetSprite("暂停"), GameObject.Find("Canvas/Pill2").GetComponent<Image>().sprite);
        // Switching back to CN is a third reload and restores the Chinese texts.
        EngineHost.Click(GameObject.Find("Canvas/CN"));
        EngineHost.Run(0.1f);
        Assert.Equal(3, Stage.Loaded.Count);
        Assert.Equal("种树", LanguageLocalization.GetLanguage("种树"));
        Assert.Equal("目标车辆", GameObject.Find("Canvas/目标车辆").GetComponent<Text>().text);
        Assert.Empty(EngineHost.Errors);
    }
}
