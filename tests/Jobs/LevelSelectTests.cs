using DragonBones;
using UnityEngine;
using Xunit;

public class LevelSelectTests
{
    private static readonly string[] Names = { "垃圾发电", "垃圾分类", "制作饼干", "种树", "太阳能汽车" };

    private static UnityArmatureComponent[] BuildLevelSelect()
    {
        Stage.Camera();
        Stage.EventSystem();
        Stage.Particles("Ps_Fog");
        var levels = new UnityArmatureComponent[5];
        for (int i = 0; i < 5; i++)
        {
            levels[i] = Stage.Box(Names[i], i * 2 - 4, 0, 1, 1, "SelectLevel").gameObject.AddComponent<UnityArmatureComponent>();
        }
        Stage.Add<GameSelect>(Stage.Go("GameSelect"), "_goEarth", Stage.Go("Earth"), "_goCloud", Stage.Go("Cloud"),
            "_earthDB", Stage.Armature("EarthDB"), "_levels", levels);
        return levels;
    }

    [Fact]
    public void UnlocksFinishedLevelsAndLoadsTheTappedLevelThroughTheLoadingScreen()
    {
        Stage.Reset();
        PlayerPrefs.SetInt("Level1", 1);
        PlayerPrefs.SetInt("Level2", 2);
        UnityArmatureComponent[] levels = null;
        Stage.Builders["SceneLoading"] = Stage.BuildLoading;
        Stage.Load("关卡选择", () => levels = BuildLevelSelect());

        EngineHost.Frame();
        Assert.Equal("Unlock", Stage.Anim(levels[0]));
        Assert.True(GameObject.Find("Ps_Fog").GetComponent<ParticleSystem>().isPlaying);
        EngineHost.Run(1);
        Assert.Equal(2, PlayerPrefs.GetInt("Level1"));
        Assert.Equal("Step2", Stage.Anim(levels[0]));
        Assert.Equal("Step2", Stage.Anim(levels[1]));
        Assert.Null(Stage.Anim(levels[2]));
        var earth = Stage.Get<UnityArmatureComponent>(Object.FindObjectOfType(typeof(GameSelect)), "_earthDB");
        Assert.Equal("Change60", Stage.Anim(earth));

        EngineHost.Tap(levels[3].transform.position);
        EngineHost.Run(2.7f);
        Assert.Equal(3, Camera.main.orthographicSize, 2);
        Assert.Equal("关卡选择", Stage.ActiveScene);
        Stage.RunUntilScene("SceneLoading", 3);
        Stage.RunUntilScene("种树", 10);
        Assert.Equal(new[] { "关卡选择", "SceneLoading", "种树" }, Stage.Loaded);
        Assert.Empty(EngineHost.Errors);
    }
}
