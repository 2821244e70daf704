/*
 * Checks sound settings and playback. Toggles on a SpreadUI mute the background music, effects and
 * voices and save the volumes in PlayerPrefs. A rebuilt AudioManager and SpreadUI read those
 * settings back. The second test covers effect source pooling, stopping, a missing clip and
 * VoiceManager playing clips singly or in sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    private static Toggle[] BuildSpreadUI()
    {
        Transform canvas = Scenes.Ui("Canvas").transform;
        Toggle[] toggles = { Scenes.Ui<Toggle>("BGM", canvas), Scenes.Ui<Toggle>("Effect", canvas), Scenes.Ui<Toggle>("Voice", canvas) };
        // The toggles are switched on before any listener is attached, so this setup does not call
        // the SpreadUI handlers.
        foreach (Toggle t in toggles) t.isOn = true;
        SpreadUI spread = Scenes.Add<SpreadUI>(canvas.gameObject, "togBGM", toggles[0], "togEffect", toggles[1], "togVoice", toggles[2],
            "_goMask", Scenes.Go("Mask"));
        toggles[0].onValueChanged.AddListener(on => spread.OnClickBGM());
        toggles[1].onValueChanged.AddListener(on => spread.OnClickEffect());
        toggles[2].onValueChanged.AddListener(on => spread.OnClickVoice());
        // One frame lets the new SpreadUI start and read the saved settings before the caller
        // inspects the toggles.
        EngineHost.Frame();
        return toggles;
    }

    [Fact]
    public void TogglesMuteAndRecoverSoundsAndTheStateIsReadBackAtTheNextStart()
    {
        Stage.Reset();
        AudioSource bgm = AudioManager.Instance.PlayBGM("BGM");
        Toggle[] toggles = BuildSpreadUI();
        // 0.4 is the unmuted background volume. It is also the value saved again when BGM is
        // turned back on.
        Assert.Equal(0.4f, bgm.volume);
        AudioSource effect = AudioManager.Instance.PlayEffect("爆炸", true);
        foreach (Toggle t in toggles) EngineHost.Click(t.gameObject);
        Assert.Equal(0, bgm.volume);
        Assert.Equal(0, effect.volume);
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { PlayerPrefs.GetFloat("BGMVolume"), PlayerPrefs.GetFloat("EffectVolume"), PlayerPrefs.GetFloat("VoiceVolume") });

        // Destroy takes effect at the end of the frame, so the frame that follows is needed before
        // Instance can hand out a fresh manager that reads the saved zero volumes.
        Object.Destroy(AudioManager.Instance.gameObject);
        Object.Destroy(toggles[0].transform.parent.gameObject);
        EngineHost.Frame();
        Assert.True(AudioManager.Instance.IsMuteBGM() && AudioManager.Instance.IsMuteEffect() && AudioManager.Instance.IsMuteVoice());
        toggles = BuildSpreadUI();
        Assert.All(toggles, t => Assert.False(t.isOn));
        Assert.True(AudioManager.Instance.IsMuteBGM() && AudioManager.Instance.IsMuteEffect() && AudioManager.Instance.IsMuteVoice());
        EngineHost.Click(toggles[0].gameObject);
        Assert.Equal(0.4f, AudioManager.Instance.PlayBGM("BGM").volume);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("BGMVolume"));
    }

    [Fact]
    public void EffectsArePooledAndVoicesPlayAloneOrInSequence()
    {
        Stage.Reset();
        AudioSource first = AudioManager.Instance.PlayEffect("Click");
        AudioSource second = AudioManager.Instance.PlayEffect("Click");
        // Two effects playing at once need separate sources. After 1.1 s the first is inactive
        // again and is reused for Hit, renamed to the clip's name.
        Assert.NotSame(first, second);
        Assert.True(first.isPlaying && second.isPlaying);
        EngineHost.Run(1.1f);
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(first, AudioManager.Instance.PlayEffect("Hit"));
        Assert.Equal("Hit", first.gameObject.name);
        Assert.True(AudioManager.Instance.StopEffect("Hit"));
        Assert.False(first.isPlaying);
        // An unknown clip name returns null and logs the "找不到音频文件" message with the name.
        Assert.Null(AudioManager.Instance.PlayEffect("没有的音效"));
        Assert.Contains("找不到音频文件没有的音效", Stage.Output.ToString());
        EngineHost.Run(0.5f);
        AudioManager.Instance.PlayEffect("Click");
        AudioManager.Instance.StopAllEffectAndVoice();
        Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);
        EngineHost.Run(0.4f);
        Assert.Same(first, AudioManager.Instance.PlayEffect("Click"));
        // The timers of the effects stopped early don't free the source the later Click took.
        EngineHost.Run(0.7f);
        Assert.True(first.gameObject.activeSelf);

        VoiceManager voice = Scenes.Go("VoiceManager").AddComponent<VoiceManager>();
        AudioSource source = voice.GetComponent<AudioSource>();
        Assert.Equal("红灯", voice.PlayVoices("红灯").name);
        Assert.True(source.isPlaying);
        voice.StopVoice();
        Assert.False(source.isPlaying);
        // Over 75 frames the voice manager must play both clips in order. It then reports finished
        // and clears the clip.
        voice.PlayVoices("红灯", "绿灯");
        var heard = new List<string>();
        for (int i = 0; i < 75; i++)
        {
            EngineHost.Frame();
            if (source.clip != null && !heard.Contains(source.clip.name)) heard.Add(source.clip.name);
        }
        Assert.Equal(new[] { "红灯", "绿灯" }, heard);
        Assert.True(voice.IsFinishEffect);
        Assert.Null(source.clip);
    }
}
