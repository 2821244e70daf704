/*
 * Checks level selection. Saved PlayerPrefs progress decides which level armatures play which
 * animation. Tapping a level then zooms the camera and goes through SceneLoading to that level's
 * scene.
 */
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;

public class LevelSelectTests
{
    [Fact]
    public void UnlocksFinishedLevelsAndLoadsTheTappedLevelThroughTheLoadingScreen()
    {
        Stage.Reset();
        // Level1 at 1 and Level2 at 2 are the starting progress. After one second Level1 is
        // expected to read 2.
        PlayerPrefs.SetInt("Level1", 1);
        PlayerPrefs.SetInt("Level2", 2);
        GameSelect select = null;
        Stage.Builders["SceneLoading"] = Scenes.Loading;
        Stage.Load("关卡选择", () => select = Scenes.LevelSelect());
        var levels = Scenes.Get<UnityArmatureComponent[]>(select, "_levels");
        // Lit joins, in array order, the names of the level armatures currently playing the given
        // animation. It returns an empty string if none do.
        string Lit(string animation) => string.Join(",", levels.Where(l => Stage.Anim(l) == animation).Select(l => l.name));

        EngineHost.Frame();
        Assert.Equal("垃圾分类", Lit("Unlock"));
        Assert.True(GameObject.Find("Ps_Fog").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(GameObject.Find("垃圾分类").transform.position, GameObject.Find("Ps_Fog").transform.position);
        EngineHost.Run(1);
        Assert.Equal(2, PlayerPrefs.GetInt("Level1"));
        Assert.Equal("垃圾分类,太阳能汽车", Lit("Step2"));
        Assert.Equal("Change60", Stage.Anim(Scenes.Get<UnityArmatureComponent>(select, "_earthDB")));

        EngineHost.Tap(GameObject.Find("种树").transform.position);
        EngineHost.Run(2.7f);
        // Within 2.7 s the camera size reaches 3 (two decimals) while the level select is still
        // the active scene. The loading scene follows within 3 s.
        Assert.Equal(3, Camera.main.orthographicSize, 2);
        Assert.Equal("关卡选择", Stage.ActiveScene);
        Stage.RunUntilScene("SceneLoading", 3);
        Stage.RunUntilScene("种树", 10);
        Assert.Equal(new[] { "关卡选择", "SceneLoading", "种树" }, Stage.Loaded);
        Assert.Empty(EngineHost.Errors);
    }
}
