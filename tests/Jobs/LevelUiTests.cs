/*
 * Tests the in-level UI pieces: the GameStartTipsMgr intro card, the GameEnd comic built from a
 * GameOverAnim prefab, and the GameUI pause menu. Each test resets the stage, builds its objects
 * by hand, and drives time, clicks and messages through EngineHost and MessageCenter. Results are
 * read back from the objects, from Stage.Loaded, and from a message listener or the recorded
 * Android calls. English is selected wherever a localized string or subtitle is compared.
 */
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelUiTests
{
    [Fact]
    public void IntroCardShowsLocalizedTextsFillsTheRingsAndLeavesWithItsMessage()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("English", true);
        var messages = new List<string>();
        // The listener records when the card dispatches its Message. This shows that StartEngine
        // is sent only when the card leaves, not when it appears.
        MessageCenter.AddMsgListener("StartEngine", m => messages.Add("StartEngine"));
        Stage.Load("拼装引擎", () => { });
        Scenes.Camera();
        Transform canvas = Scenes.Ui("Canvas").transform;
        GameObject[] items = new GameObject[2];
        Image[] rings = new Image[2];
        for (int i = 0; i < 2; i++)
        {
            items[i] = Scenes.Ui("Item" + i, canvas);
            rings[i] = Scenes.Ui<Image>("圆", items[i].transform);
            rings[i].fillAmount = 0;
            items[i].SetActive(false);
        }
        GameObject bg = Scenes.Ui("Bg", canvas);
        // Bg starts 1200 up. The card is expected to bring it down to 0 within 4 s and take it
        // back to 1200 after another 3.2 s.
        bg.transform.localPosition = new Vector3(0, 1200, 0);
        Text title = Scenes.Ui<Text>("Title", canvas);
        Text skill = Scenes.Ui<Text>("动手能力", canvas);
        // Scores 80 and 60 are expected to fill the two rings to 0.8 and 0.6, one hundredth of
        // each score. The Title key 太阳能汽车 and the 动手能力 text are expected to show their English
        // strings.
        Scenes.Add<GameStartTipsMgr>(Scenes.Go("Tips"), "_mask", Scenes.Go("Mask"), "_goBg", bg, "_txtTitle", title, "_items", items,
            "_txtScores", new[] { Scenes.Ui<Text>("S0", canvas), Scenes.Ui<Text>("S1", canvas) }, "_txtSkill", new[] { skill },
            "Scores", new[] { 80, 60 }, "Title", "太阳能汽车", "Message", "StartEngine");

        EngineHost.Run(4);
        Assert.Equal("Solar Car", title.text);
        Assert.Equal("Hands-on Skill", skill.text);
        Assert.True(items.All(i => i.activeSelf));
        Assert.Equal(0f, bg.transform.localPosition.y, 2);
        // Fill amounts are rounded to two places before the comparison, so small tween leftovers
        // do not fail it.
        Assert.Equal(new[] { 0.8f, 0.6f }, rings.Select(r => (float)System.Math.Round(r.fillAmount, 2)));
        Assert.Empty(messages);
        EngineHost.Run(3.2f);
        Assert.Equal(1200f, bg.transform.localPosition.y, 2);
        Assert.Equal(new[] { "StartEngine" }, messages);
    }

    /// <summary>
    /// Builds the comic scene. It holds a VoiceManager for the voices, a GameOverPs object with an
    /// inactive 彩带 child, and a GameEnd given two button colors and the comic prefab. The subtitle
    /// keys and voice names share one order, so step N uses entry N of both.
    /// </summary>
    private static GameEnd BuildGameEnd(out GameObject comicPrefab)
    {
        Scenes.Camera();
        Scenes.Go("VoiceManager").AddComponent<VoiceManager>();
        comicPrefab = EngineHost.Prefab(() =>
        {
            GameObject root = Scenes.Ui("GameOverAnim");
            UnityArmatureComponent[] bones = { Stage.Armature("Step1", root.transform), Stage.Armature("Step2", root.transform) };
            // Both step armatures start hidden. The test expects Step1 to be shown first and then
            // hidden when Step2 appears.
            foreach (UnityArmatureComponent b in bones) b.gameObject.SetActive(false);
            Scenes.Add<GameOverAnim>(root, "_btnSkip", Scenes.Button("Skip", root.transform), "_mask", Scenes.Ui<Image>("Mask", root.transform),
                "_txtSubtitle", Scenes.Ui<Text>("Subtitle", root.transform), "_subtitleKey", new[] { "结尾漫画1", "结尾漫画2" },
                "_boneArr", bones, "Voices", new[] { "结尾漫画1", "结尾漫画2" });
            return root;
        });
        GameObject ps = Scenes.Go("GameOverPs");
        Scenes.Go("彩带", ps.transform).SetActive(false);
        ps.AddComponent<GameOverPsMgr>();
        return Scenes.Add<GameEnd>(Scenes.Ui("GameEnd"), "BtnColors", new[] { new Color(1, 0, 0, 1), new Color(0, 0, 1, 1) },
            "prefAnimations", new[] { comicPrefab });
    }

    [Fact]
    public void LevelEndComicShowsAnAdPlaysEachStepAndReturnsToLevelSelect()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("English", true);
        GameEnd end = null;
        Stage.Builders["SceneLoading"] = Scenes.Loading;
        Stage.Load("种树", () => end = BuildGameEnd(out _));
        EngineHost.Frame();
        // PLAY_GAMEOVER_ANIM starts the comic and ShowGameOverPs shows the ribbons at once. The
        // native ad is loaded and then shown, in that order, after one frame.
        MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
        MessageCenter.DispatchMessage("ShowGameOverPs");
        Assert.True(GameObject.Find("GameOverPs/彩带").activeSelf);
        EngineHost.Frame();
        Assert.Equal(new[] { "LoadMyNativeAd", "ShowMyNativeAd" }, EngineHost.AndroidCalls);
        // The comic instance is expected as GameEnd's first child. Its skip button takes one of
        // the BtnColors and the localized 跳过 sprite.
        Transform comic = end.transform.GetChild(0);
        Image skip = comic.Find("Skip").GetComponent<Image>();
        Assert.Contains(skip.color, end.BtnColors);
        Assert.Same(LanguageLocalization.GetSprite("跳过"), skip.sprite);

        UnityArmatureComponent step1 = comic.Find("Step1").GetComponent<UnityArmatureComponent>();
        GameObject step2 = comic.Find("Step2").gameObject;
        Text subtitle = comic.Find("Subtitle").GetComponent<Text>();
        // At 3.5 s the first step plays Step with the first subtitle. After 1.6 s more, Step1 is
        // hidden and Step2 is shown with the 结尾漫画2 voice clip.
        EngineHost.Run(3.5f);
        Assert.Equal("Step", Stage.Anim(step1));
        Assert.False(step2.activeSelf);
        Assert.Equal(LanguageLocalization.GetSubtitle("结尾漫画1"), subtitle.text);
        EngineHost.Run(1.6f);
        Assert.True(step2.activeSelf);
        Assert.False(step1.gameObject.activeSelf);
        Assert.Equal("结尾漫画2", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
        // Left alone, the comic ends by itself. The scene then passes through SceneLoading to
        // 关卡选择, each within 6 s.
        Stage.RunUntilScene("SceneLoading", 6);
        Stage.RunUntilScene("关卡选择", 6);

        // A second run skips after one second. Skip clears the voice clip at once and starts
        // SceneLoading within 0.1 s.
        Stage.Load("种树", () => end = BuildGameEnd(out _));
        EngineHost.Frame();
        MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
        EngineHost.Run(1);
        EngineHost.Click(end.transform.GetChild(0).Find("Skip").gameObject);
        Assert.Null(VoiceManager.Instance.GetComponent<AudioSource>().clip);
        Stage.RunUntilScene("SceneLoading", 0.1f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PauseMenuStopsTimeAndReplaysOrReturns()
    {
        Stage.Reset();
        GameUI ui = null;
        Stage.Builders["SceneLoading"] = Scenes.Loading;
        Stage.Load("垃圾分类", () =>
        {
            Scenes.Camera();
            Transform canvas = Scenes.Ui("Canvas").transform;
            GameObject menu = Scenes.Ui("Menu", canvas);
            menu.SetActive(false);
            ui = Scenes.Add<GameUI>(canvas.gameObject, "objUI", menu, "objPauseButton", Scenes.Button("Pause", canvas).gameObject,
                "_img", Scenes.Ui<Image>("暂停菜单", menu.transform));
            Scenes.Button("Continue", menu.transform).onClick.AddListener(ui.Continue);
            Scenes.Button("Replay", menu.transform).onClick.AddListener(ui.Replay);
            Scenes.Button("Return", menu.transform).onClick.AddListener(() => ui.Return("关卡选择"));
            // The Pause listener is attached inside the builder, so each rebuilt scene gets it
            // again, as Replay needs.
            GameObject.Find("Canvas/Pause").GetComponent<Button>().onClick.AddListener(ui.Pause);
        });
        EngineHost.Frame();
        // No EventSystem is created here, yet one is expected after the first frame.
        Assert.NotNull(UnityEngine.EventSystems.EventSystem.current);
        // The localized 暂停菜单 sprite is expected on the menu image after the first frame.
        Assert.Equal("暂停菜单", Scenes.Get<Image>(ui, "_img").sprite.name);

        EngineHost.Click(GameObject.Find("Canvas/Pause"));
        // Pause stops time and Continue restores it. Find sees only active objects, so the null
        // Menu result means the menu was hidden or destroyed.
        Assert.Equal(0, Time.timeScale);
        EngineHost.Click(GameObject.Find("Canvas/Menu/Continue"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameObject.Find("Canvas/Menu") != null);
        EngineHost.Click(GameObject.Find("Canvas/Pause"));
        // Replay reloads the same scene and leaves timeScale at 1, although time was paused when
        // it was clicked.
        EngineHost.Click(GameObject.Find("Canvas/Menu/Replay"));
        EngineHost.Frame();
        Assert.Equal(new[] { "垃圾分类", "垃圾分类" }, Stage.Loaded);
        Assert.Equal(1, Time.timeScale);
        EngineHost.Click(GameObject.Find("Canvas/Pause"));
        // Return goes through the loading screen, so SceneLoading is the third load before 关卡选择.
        EngineHost.Click(GameObject.Find("Canvas/Menu/Return"));
        Stage.RunUntilScene("关卡选择", 6);
        Assert.Equal("SceneLoading", Stage.Loaded[2]);
        Assert.Empty(EngineHost.Errors);
    }
}
