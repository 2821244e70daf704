// The start: plays the engine's part for the game. It loads the start screen, lets the opening comic
// finish, taps the start button, shows level select and taps a level, building each scene as it
// loads, then prints the loaded level scene. Optional argument: Chinese (default) or English.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        LanguageMgr.Language language = args.Length > 0 && args[0] == "English" ? LanguageMgr.Language.English : LanguageMgr.Language.Chinese;
        string current = "";
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            current = scene.name;
            Console.WriteLine("== Scene: " + scene.name);
            if (scene.name == "游戏入口") Scenes.Entry(language);
            else if (scene.name == "SceneLoading") Scenes.Loading();
            else if (scene.name == "关卡选择") Scenes.LevelSelect();
        };
        EngineHost.LoadScene("游戏入口");
        GameObject comic = GameObject.Find("Canvas/GoAnim");
        AudioSource voice = VoiceManager.Instance.GetComponent<AudioSource>();
        UnityEngine.UI.Text subtitle = GameObject.Find("Canvas/GoAnim/Subtitle").GetComponent<UnityEngine.UI.Text>();
        string said = null, shown = "";
        while (comic.activeSelf && Time.time < 30)
        {
            EngineHost.Frame();
            if (voice.clip != null && voice.clip.name != said) Console.WriteLine("== Comic voice: " + (said = voice.clip.name));
            if (subtitle.text.Length < shown.Length) Console.WriteLine("== Comic subtitle: " + shown);
            shown = subtitle.text;
        }
        Console.WriteLine("== The opening comic has finished");

        EngineHost.Click(GameObject.Find("Canvas/GameStart/BtnStart"));
        while (current != "关卡选择" && Time.time < 60) EngineHost.Frame();
        EngineHost.Run(1);
        GameSelect select = (GameSelect)UnityEngine.Object.FindObjectOfType(typeof(GameSelect));
        var levels = Scenes.Get<DragonBones.UnityArmatureComponent[]>(select, "_levels");
        for (int i = 0; i < levels.Length; i++)
        {
            Console.WriteLine("== Level " + Scenes.Levels[i] + ": Level" + (i + 1) + " = " + PlayerPrefs.GetInt("Level" + (i + 1)) +
                ", animation " + (levels[i].animation.lastAnimationName ?? "none (not finished yet)"));
        }

        EngineHost.Tap(levels[Array.IndexOf(Scenes.Levels, "种树")].transform.position);
        while (current != "种树" && Time.time < 120) EngineHost.Frame();
        Console.WriteLine("== Level scene loaded: " + SceneManager.GetActiveScene().name);
        return current == "种树" && EngineHost.Errors.Count == 0 ? 0 : 1;
    }
}
