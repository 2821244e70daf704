/*
 * Drives the native-ad and analytics components through simulated frames and checks what they
 * leave behind. The ad test compares the recorded Android call names, and the analytics test
 * searches the captured output log. Each scenario starts from Stage.Reset, so the ad instance is
 * fetched again after the second reset.
 */
using UnityEngine;
using Xunit;

public class AdsAndAnalyticsTests
{
    [Fact]
    public void NativeAdsShowAtMostOnceAMinuteAndOnlyWhenAllowed()
    {
        Stage.Reset();
        UI_ShowAd ad = UI_ShowAd.Instance;
        EngineHost.Frame();
        ad.LoadNShow();
        EngineHost.Frame();
        // Across both requests only one show is expected, between two loads.
        ad.LoadNShow(true);
        EngineHost.Frame();
        Assert.Equal(new[] { "LoadMyNativeAd", "ShowMyNativeAd", "LoadMyNativeAd" }, EngineHost.AndroidCalls);

        Stage.Reset();
        ad = UI_ShowAd.Instance;
        // With strDateTime set a day ahead, and later isShowNative set to false, no show is
        // expected at all; HideNative adds HideAllAds.
        Scenes.Set(ad, "strDateTime", System.DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"));
        ad.LoadNShow(true);
        EngineHost.Frame();
        ad.isShowNative = false;
        ad.LoadNShow();
        EngineHost.Frame();
        ad.HideNative();
        Assert.Equal(new[] { "LoadMyNativeAd", "LoadMyNativeAd", "HideAllAds" }, EngineHost.AndroidCalls);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnalyticsStartsOnceAndReportsLifeCycleAndLevels()
    {
        Stage.Reset();
        Scenes.Add<UI_Umeng>(Scenes.Go("Umeng"), "umengId", "key123", "channelName", "Oppo");
        GameObject second = Scenes.Go("Umeng2");
        second.AddComponent<UI_Umeng>();
        Scenes.Go("LifeCycle").AddComponent<UmengAndroidLifeCycleCallBack>();
        Scenes.Add<UI_UmentStartLevel>(Scenes.Go("Start"), "levelName", "种树");
        Scenes.Add<UI_UmengEndLevel>(Scenes.Go("End"), "levelName", "种树");
        EngineHost.Frame();
        // Only one UI_Umeng is kept: the second is expected to be destroyed after one frame, and
        // the start line must appear exactly once in the log.
        Assert.True(second == null);
        EngineHost.Pause(true);
        EngineHost.Pause(false);
        Application.Quit();
        string log = Stage.Output.ToString();
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "StartWithAppKeyAndChannelId key123 Oppo"));
        foreach (string line in new[] { "onPause", "onResume", "onKillProcess", "GA.StartLevel 种树", "GA.FinishLevel 种树" })
        {
            Assert.Contains(line, log);
        }
        // Parsing and printing again is expected to drop the whitespace.
        Assert.Equal("{\"a\":[1,2]}", Umeng.JSON.Parse("{ \"a\": [1, 2] }").ToString());
    }
}
