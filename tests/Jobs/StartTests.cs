/*
 * Checks the start flow on the engine host: the entry scene's music, comic voice and subtitle, the
 * start button's route through the loading scene to level select, and the loading scene holding
 * its load until the target activates. Each test starts with Stage.Reset, which clears
 * PlayerPrefs, statics, Stage.Builders and the scene-load log. Scene contents come from
 * Stage.Builders entries, which run on every load of that scene name.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartScreenPlaysMusicShowsTheComicOnceARunAndStartsLevelSelect()
    {
        Stage.Reset();
        var messages = new List<string>();
        // Registered before the entry scene loads so a message sent while it starts is caught. The
        // later equality check shows it was sent exactly once.
        MessageCenter.AddMsgListener("ShowMoreGameItem", m => messages.Add("ShowMoreGameItem"));
        Stage.Builders["SceneLoading"] = Scenes.Loading;
        Stage.Builders["关卡选择"] = () => Scenes.LevelSelect();
        Stage.Load("游戏入口", () => Scenes.Entry(LanguageMgr.Language.English));
        GameObject comic = GameObject.Find("Canvas/GoAnim");
        UnityEngine.UI.Text subtitle = GameObject.Find("Canvas/GoAnim/Subtitle").GetComponent<UnityEngine.UI.Text>();

        EngineHost.Run(3.5f);
        AudioSource bgm = GameObject.Find("BGM_1").GetComponent<AudioSource>();
        Assert.True(bgm.isPlaying && bgm.loop);
        // At 3.5 s the first comic panel's voice clip is playing, and the subtitle shows the
        // localized text for the same key.
        Assert.Equal("入口漫画1", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
        Assert.Equal(LanguageLocalization.GetSubtitle("入口漫画1"), subtitle.text);
        Assert.NotEqual(Vector3.one, GameObject.Find("Canvas/GameStart/BtnStart").transform.localScale);
        // After 3.5 + 8 s the second panel's armature is on Step. After 6 s more (17.5 s in all)
        // the comic object is inactive.
        EngineHost.Run(8);
        Assert.Equal("Step", Stage.Anim(GameObject.Find("Canvas/GoAnim/漫画2").GetComponent<DragonBones.UnityArmatureComponent>()));
        EngineHost.Run(6);
        Assert.False(comic.activeSelf);
        Assert.Equal(new[] { "ShowMoreGameItem" }, messages);

        EngineHost.Click(GameObject.Find("Canvas/GameStart/BtnStart"));
        EngineHost.Frame();
        Assert.NotNull(GameObject.Find("Click"));
        // The start button goes through SceneLoading before level select, so both builders are
        // registered above. Loaded then lists all three loads in order.
        Stage.RunUntilScene("关卡选择", 10);
        Assert.Equal(new[] { "游戏入口", "SceneLoading", "关卡选择" }, Stage.Loaded);

        // Reloading the entry scene in the same run must leave GoAnim inactive, so the comic shows
        // only once per run.
        UnityEngine.SceneManagement.SceneManager.LoadScene("游戏入口");
        EngineHost.Run(1);
        Assert.False(Scenes.Get<GameObject>(Object.FindObjectOfType(typeof(GameStart)), "GoAnim").activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LoadingScreenHoldsTheTargetAtNinetyPercentThenActivatesIt()
    {
        Stage.Reset();
        Stage.Load("SceneLoading", () =>
        {
            // The test expects the loading scene to end in the scene named here, so it is set
            // before Scenes.Loading builds the controller.
            SceneMgr.Instance.SceneName = "垃圾分类";
            Scenes.Loading();
        });
        EngineHost.Frame();
        var bone = GameObject.Find("Bone").GetComponent<DragonBones.UnityArmatureComponent>();
        Assert.Equal("Jump", Stage.Anim(bone));
        EngineHost.Run(3);
        // Reads the controller's private load operation by field name. The test expects progress
        // to rest at 0.9 while SceneLoading is still active, which is where an AsyncOperation
        // waits while activation is held back.
        var async = Scenes.Get<AsyncOperation>(Object.FindObjectOfType(typeof(SceneLoadingCtrl)), "_async");
        Assert.Equal(0.9f, async.progress, 3);
        Assert.Equal("SceneLoading", Stage.ActiveScene);
        Stage.RunUntilScene("垃圾分类", 2);
        Assert.Empty(EngineHost.Errors);
    }
}
