/*
 * Drives the ninja mini game through its select pages, levels, tutorial, win and fail panels, and
 * pause menu. Build assembles the scene by hand. It holds the NinjaUI canvas with four Chinese and
 * four English art objects, nine level buttons on a scroll with three page marks, Fail and Win
 * panels, a tips panel, the NinjaTips tutorial, a NinjaManager holding three level prefabs, and a
 * NinjaPause panel. Level and Enemy build those prefabs, and the harmless flag decides whether
 * enemy colliders are triggers. Tests set and read PlayerPrefs keys named NinjaLevel plus a
 * number, and follow reloads through Stage.Loaded.
 */
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NinjaTests
{
    /// <summary>
    /// Runs build inside EngineHost.Prefab and returns the component it made, captured in made.
    /// This relies on the prefab callback having run before EngineHost.Prefab returns; otherwise
    /// the result is null.
    /// </summary>
    private static T Prefab<T>(System.Func<T> build) where T : Component
    {
        T made = null;
        EngineHost.Prefab(() => (made = build()).gameObject);
        return made;
    }

    /// <summary>
    /// Enemies are tagged Enemy and carry a Child object, a sprite, a rigidbody and a circle
    /// collider. Only 寿司 falls under gravity, and more adds the level-specific behaviour script.
    /// </summary>
    private static GameObject Enemy(string name, bool harmless, System.Action<GameObject> more)
    {
        return EngineHost.Prefab(() =>
        {
            GameObject go = Scenes.Go(name);
            go.tag = "Enemy";
            Scenes.Go("Child", go.transform);
            go.AddComponent<SpriteRenderer>();
            // Only the enemy named 寿司 gets gravity.
            go.AddComponent<Rigidbody2D>().gravityScale = name == "寿司" ? 1 : 0;
            // harmless sets whether the collider is a trigger.
            go.AddComponent<CircleCollider2D>().isTrigger = harmless;
            more(go);
            return go;
        });
    }

    /// <summary>
    /// Index 1 spawns sushi and indexes 2 and 3 spawn 南瓜怪. Only index 3 also gets a cannon that
    /// fires 炮弹 enemies. The player is tagged Player, without gravity, above a Wall-tagged floor,
    /// and its shadow holds the 烟雾 smoke the landing test checks.
    /// </summary>
    private static GameObject Level(string name, int index, bool harmless)
    {
        return EngineHost.Prefab(() =>
        {
            GameObject level = Scenes.Go(name);
            GameObject player = Stage.Box("玩家", 0, -1, 0.5f, 0.5f, "Player", level.transform).gameObject;
            Stage.Armature("Body", player.transform);
            player.AddComponent<Rigidbody2D>().gravityScale = 0;
            GameObject shadow = Scenes.Go("Shadow", level.transform, 0, -1.6f);
            Stage.Particles("烟雾", shadow.transform);
            Scenes.Add<NinjaPlayer>(player, "_levelindex", index, "_shadow", shadow, "_runAud", Scenes.Go("Run", level.transform).AddComponent<AudioSource>());
            Stage.Box("Floor", 0, -3, 10, 1, "Wall", level.transform);
            // One Boom particle prefab is shared by the cannon and the level.
            ParticleSystem boom = Prefab(() => Stage.Particles("Boom"));
            if (index == 3)
            {
                GameObject cannon = Scenes.Go("Cannon", level.transform, 0, 4);
                Stage.Armature("Body", cannon.transform);
                Scenes.Add<NinjaCannon>(cannon, "_style", 1, "_fruit", Enemy("炮弹", harmless, g => { }), "_texiao", boom);
            }
            Scenes.Add<NinjaLevel>(level, "_levelIndex", index, "_fruitSprite", new Sprite[2], "_bulletBed", Scenes.Go("Bed", level.transform),
                "_texiao", boom, "_warning", EngineHost.Prefab(() => { GameObject w = Scenes.Go("Warning"); w.AddComponent<SpriteRenderer>(); w.AddComponent<NinjaWarning>(); return w; }),
                "_fruit", index == 1 ? Enemy("寿司", harmless, g => g.AddComponent<NinjaSushi>()) : Enemy("南瓜怪", harmless, g => g.AddComponent<NinjaFruit>()));
            return level;
        });
    }

    /// <summary>
    /// Builds an inactive root holding its mask and a Panel with Exit and Button. It returns Button
    /// and hands back Exit, so Fail yields again and exit and Win yields next and exit1.
    /// </summary>
    private static Button Panel(string name, string mask, Transform canvas, out Button exit)
    {
        GameObject root = Scenes.Ui(name, canvas);
        Scenes.Ui(mask, root.transform);
        GameObject panel = Scenes.Ui("Panel", root.transform);
        exit = Scenes.Button("Exit", panel.transform);
        root.SetActive(false);
        return Scenes.Button("Button", panel.transform);
    }

    public static void Build(bool harmless)
    {
        Scenes.Camera();
        Scenes.Go("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        Transform canvas = Scenes.Ui("Canvas").transform;
        GameObject[] cn = Enumerable.Range(0, 4).Select(i => Scenes.Ui("CN" + i, canvas)).ToArray();
        GameObject[] en = Enumerable.Range(0, 4).Select(i => Scenes.Ui("EN" + i, canvas)).ToArray();
        // Slot 3 of each art set carries an armature and starts hidden. The first test reads the
        // Chinese one for ReadyGo.
        foreach (GameObject go in new[] { cn[3], en[3] })
        {
            go.AddComponent<UnityArmatureComponent>();
            go.SetActive(false);
        }
        Transform page = Scenes.Ui("Page", Scenes.Ui("Scroll", Scenes.Ui("Select", canvas).transform).transform).transform;
        Button[] levels = Enumerable.Range(0, 9).Select(i => Scenes.Button("Level" + i, page)).ToArray();
        // Of the nine level buttons, only the first three start interactable.
        foreach (Button b in levels.Skip(3)) b.interactable = false;
        GameObject scroll = page.parent.gameObject;
        scroll.AddComponent<ScrollRect>();
        Scenes.Add<NinjaScrollRect>(scroll, "_rightBtn", Scenes.Button("Right", canvas), "_leftBtn", Scenes.Button("Left", canvas),
            "_pagesPos", Enumerable.Range(0, 3).Select(i => Scenes.Ui("Mark" + i, canvas).transform).ToArray());
        Button again = Panel("Fail", "失败遮罩", canvas, out Button exit), next = Panel("Win", "过关遮罩", canvas, out Button exit1);
        Text time = Scenes.Ui<Text>("Time", Scenes.Ui("TimeBar", canvas).transform);
        time.transform.parent.gameObject.SetActive(false);
        GameObject tipsPanel = Scenes.Ui("TipsPanel", canvas);
        Text[] tips = Enumerable.Range(0, 3).Select(i => Scenes.Ui<Text>("Tip" + i, tipsPanel.transform)).ToArray();
        Button tipsBtn = Scenes.Button("TipsBtn", tipsPanel.transform);
        tipsPanel.SetActive(false);
        UnityArmatureComponent vs = Stage.Armature("VS", canvas);
        vs.gameObject.SetActive(false);
        Scenes.Add<NinjaUI>(canvas.gameObject, "Chinese", cn, "English", en, "_levelBtns", levels, "_againBtn", again, "_exitBtn", exit,
            "_nextBtn", next, "_exitBtn1", exit1, "_timeUI", time, "_scrollRect", scroll.transform, "tipsText", tips,
            "_texiao", Prefab(() => Stage.Particles("Unlock")), "_tips", tipsBtn, "_VsDB", vs, "_mask", Scenes.Go("Mask"));

        // The tutorial has a trigger box and a 0.3-radius target circle, both offset to (1.5, -1).
        // That is where the tips level's Sushi sits, level with the player placed at -1.5.
        GameObject tutorial = Scenes.Go("NinjaTips");
        BoxCollider2D area = tutorial.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.offset = new Vector2(1.5f, -1);
        CircleCollider2D target = tutorial.AddComponent<CircleCollider2D>();
        target.radius = 0.3f;
        target.offset = new Vector2(1.5f, -1);
        GameObject tipsLevel = EngineHost.Prefab(() =>
        {
            GameObject level = Scenes.Go("TipsLevel");
            GameObject player = Stage.Box("玩家", -1.5f, -1, 0.5f, 0.5f, "Player", level.transform).gameObject;
            Stage.Armature("Body", player.transform);
            player.AddComponent<Rigidbody2D>().gravityScale = 0;
            Scenes.Add<NinjaPlayer>(player, "_levelindex", 1, "_shadow", Scenes.Go("Shadow", level.transform), "_runAud", player.AddComponent<AudioSource>());
            GameObject sushi = Stage.Box("Sushi", 1.5f, -1, 0.2f, 0.2f, "Tips", level.transform).gameObject;
            sushi.GetComponent<Collider2D>().isTrigger = true;
            sushi.AddComponent<Rigidbody2D>().gravityScale = 0;
            return level;
        });
        Scenes.Add<NinjaTips>(tutorial, "Tips", Scenes.Go("Hand").AddComponent<SpriteRenderer>().transform, "TipsLevel", tipsLevel);
        tutorial.SetActive(false);
        // The three level prefabs go in the order sushi, cat, cannon.
        Scenes.Add<NinjaManager>(Scenes.Go("NinjaManager"), "_levels", new[] { Level("SushiLevel", 1, harmless), Level("CatLevel", 2, harmless), Level("CannonLevel", 3, harmless) },
            "_drag", Prefab(() => Scenes.Go("Drag").transform), "_clound", new[] { Scenes.Go("Cloud1").transform, Scenes.Go("Cloud2").transform },
            "Tips", tutorial);

        GameObject pause = Scenes.Ui("Pause", canvas);
        Image[] images = { Scenes.Ui<Image>("Dim", canvas), Scenes.Ui<Image>("Board", canvas) };
        // The dim image and the PauseDB armature start hidden.
        images[0].gameObject.SetActive(false);
        GameObject buttons = Scenes.Ui("PauseButtons", canvas);
        UnityArmatureComponent pauseDB = Stage.Armature("PauseDB", canvas);
        pauseDB.gameObject.SetActive(false);
        Scenes.Add<NinjaPause>(pause, "_pausebtn", Scenes.Button("PauseBtn", canvas), "_images", images,
            "_continuebtn", Scenes.Button("Continue", buttons.transform), "_returnbtn", Scenes.Button("Return", buttons.transform), "_pauseDB", pauseDB);
    }

    /// <summary>
    /// Find returns active objects only, so a hidden button or panel makes this throw instead of
    /// returning a button.
    /// </summary>
    private static Button Btn(string path) => GameObject.Find("Canvas/" + path).GetComponent<Button>();

    [Fact]
    public void ALevelRunsVsReadyGoAndTheCountdownThenWinsAndUnlocksALaterLevel()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("Chinese");
        // NinjaLevel3 at 3 is the starting progress. Winning is expected to set NinjaLevel6 to 2,
        // and the win panel's button to raise it to 3 and unlock Level6.
        PlayerPrefs.SetInt("NinjaLevel3", 3);
        Stage.Load("忍者小游戏", () => Build(true));
        EngineHost.Frame();
        UnityArmatureComponent vs = GameObject.Find("Canvas").GetComponent<NinjaUI>().Chinese[3].GetComponent<UnityArmatureComponent>();
        EngineHost.Click(Btn("Select/Scroll/Page/Level3").gameObject);
        EngineHost.Click(Btn("Select/Scroll/Page/Level1").gameObject);
        // After the level click the select screen is gone and the sushi VS plays within 0.6 s.
        // ReadyGo follows a second later and the level instance a second after that.
        EngineHost.Run(0.6f);
        Assert.Null(GameObject.Find("Canvas/Select"));
        Assert.Equal("NinjiaVsSushi", Stage.Anim(GameObject.Find("Canvas/VS").GetComponent<UnityArmatureComponent>()));
        EngineHost.Run(1);
        Assert.Equal("ReadyGo", Stage.Anim(vs));
        EngineHost.Run(1);
        Assert.NotNull(GameObject.Find("SushiLevel(Clone)"));
        EngineHost.Run(3.1f);
        // 3.1 s into the level a Warning has appeared and a 寿司 enemy has been spawned inside the
        // level.
        Assert.NotNull(GameObject.Find("Warning(Clone)"));
        Assert.NotNull(GameObject.Find("SushiLevel(Clone)/寿司(Clone)"));
        Text time = GameObject.Find("Canvas/TimeBar/Time").GetComponent<Text>();
        // The countdown then starts with 11. Twelve seconds later it reads 0.0 and the level is
        // destroyed, while the Win panel waits another 1.2 s.
        Assert.StartsWith("11", time.text);
        EngineHost.Run(12);
        Assert.Equal("0.0", time.text);
        Assert.Null(GameObject.Find("SushiLevel(Clone)"));
        Assert.Null(GameObject.Find("Canvas/Win"));
        EngineHost.Run(1.2f);
        Assert.NotNull(GameObject.Find("Canvas/Win"));
        Assert.Equal(2, PlayerPrefs.GetInt("NinjaLevel6"));

        // The win panel's button reloads the scene, making two loads. It also sets the saved value
        // and plays the Unlock effect on Level6.
        EngineHost.Click(Btn("Win/Panel/Button").gameObject);
        EngineHost.Run(0.5f);
        Assert.Equal(2, Stage.Loaded.Count);
        Assert.Equal(3, PlayerPrefs.GetInt("NinjaLevel6"));
        Assert.NotNull(GameObject.Find("Canvas/Select/Scroll/Page/Level6/Unlock(Clone)"));
        EngineHost.Run(0.6f);
        // Level6 becomes interactable and Level7 stays locked.
        Assert.True(Btn("Select/Scroll/Page/Level6").interactable);
        Assert.False(Btn("Select/Scroll/Page/Level7").interactable);
        // The page of level 6 shows, so a further drag to the left stays on that last page.
        NinjaScrollRect pages = GameObject.Find("Canvas/Select/Scroll").GetComponent<NinjaScrollRect>();
        // The drag handlers get null event data, and only the pointer moves, from 0 to -2 on x,
        // between OnBeginDrag and OnDrag.
        EngineHost.Run(1);
        EngineHost.MoveTo(Vector2.zero);
        pages.OnBeginDrag(null);
        EngineHost.MoveTo(new Vector2(-2, 0));
        pages.OnDrag(null);
        EngineHost.Run(0.6f);
        // The mark of the shown page is scaled to 1.5. Mark2 is the third and last page.
        Assert.Equal(1.5f, GameObject.Find("Canvas/Mark2").transform.localScale.x, 2);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FirstLevelsShowTheirTipsAndTheTutorialEndsAtItsTarget()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("English", true);
        Stage.Load("忍者小游戏", () => Build(true));
        EngineHost.Frame();
        // Level0 first shows the tips panel with three English lines.
        EngineHost.Click(Btn("Select/Scroll/Page/Level0").gameObject);
        EngineHost.Run(0.6f);
        Assert.Equal(new[] { "Drag to move ninja,avoid attack", "slide to jump", "win when time run out" },
            Enumerable.Range(0, 3).Select(i => GameObject.Find("Canvas/TipsPanel/Tip" + i).GetComponent<Text>().text));
        // TipsBtn leads into the tutorial, whose target circle is enabled after 0.5 s.
        EngineHost.Click(Btn("TipsPanel/TipsBtn").gameObject);
        EngineHost.Run(0.5f);
        GameObject tutorial = GameObject.Find("NinjaTips");
        Assert.True(tutorial.GetComponent<CircleCollider2D>().enabled);
        // The drag starts on the player at (-1.5, -1) and moves in ten steps of 0.3 to (1.5, -1),
        // the tutorial target.
        EngineHost.Press(new Vector2(-1.5f, -1));
        EngineHost.Frame();
        for (int i = 1; i <= 10; i++)
        {
            EngineHost.MoveTo(new Vector2(-1.5f + i * 0.3f, -1));
            EngineHost.Frame();
        }
        EngineHost.Release();
        // Releasing there ends the tutorial with the Win panel and leaves NinjaLevel3 at 0.
        EngineHost.Run(0.6f);
        Assert.False(tutorial.activeSelf);
        Assert.NotNull(GameObject.Find("Canvas/Win"));
        Assert.Equal(0, PlayerPrefs.GetInt("NinjaLevel3"));

        // The Win button clears NinjaTips.TipsBool, and the sushi level starts within 2.6 s.
        EngineHost.Click(Btn("Win/Panel/Button").gameObject);
        Assert.False(NinjaTips.TipsBool);
        EngineHost.Run(2.6f);
        Assert.NotNull(GameObject.Find("SushiLevel(Clone)"));

        Stage.Load("忍者小游戏", () => Build(true));
        EngineHost.Frame();
        // On fresh loads, Level1 and Level2 each show a tips panel where Tip2 is not found and
        // Tip1 holds the timer rule.
        for (int level = 1; level <= 2; level++)
        {
            EngineHost.Click(Btn("Select/Scroll/Page/Level" + level).gameObject);
            EngineHost.Run(0.6f);
            Assert.True(GameObject.Find("Canvas/TipsPanel") != null);
            Assert.Null(GameObject.Find("Canvas/TipsPanel/Tip2"));
            Assert.Equal("win when time run out", GameObject.Find("Canvas/TipsPanel/Tip1").GetComponent<Text>().text);
            Stage.Load("忍者小游戏", () => Build(true));
            EngineHost.Frame();
        }
        // Level2's tips were already shown once, so a further fresh load skips the panel and plays
        // the cannon VS.
        EngineHost.Click(Btn("Select/Scroll/Page/Level2").gameObject);
        EngineHost.Run(0.6f);
        Assert.Null(GameObject.Find("Canvas/TipsPanel"));
        Assert.Equal("NinjiaVsCannon", Stage.Anim(GameObject.Find("Canvas/VS").GetComponent<UnityArmatureComponent>()));
        // After 4.8 s the cannon's body armature plays Shoot.
        EngineHost.Run(4.8f);
        Assert.Equal("Shoot", Stage.Anim(GameObject.Find("CannonLevel(Clone)/Cannon/Body").GetComponent<UnityArmatureComponent>()));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheNinjaMovesJumpsLandsAndLosesWhenHit()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("Chinese");
        // Both tip flags are cleared so that levels start without the tips panel.
        NinjaTips.TipsBool = NinjaUI.Tips2 = false;
        Stage.Builders["SceneLoading"] = Scenes.Loading;
        Stage.Load("忍者小游戏", () => Build(false));
        EngineHost.Frame();
        // CreateLevel(4) is expected to instantiate CatLevel, and CreateLevel(3) SushiLevel.
        NinjaManager.Instance.CreateLevel(4);
        EngineHost.Run(1);
        GameObject player = GameObject.Find("CatLevel(Clone)/玩家");
        // The ninja is dragged from 0 to 2.0 in ten steps. After release and 0.6 s it stands at x
        // 2.4, to one decimal, and plays Idle.
        EngineHost.Press(new Vector2(0, 0));
        EngineHost.Frame();
        for (int i = 1; i <= 10; i++)
        {
            EngineHost.MoveTo(new Vector2(i * 0.2f, 0));
            EngineHost.Frame();
        }
        EngineHost.Release();
        EngineHost.Run(0.6f);
        Assert.Equal(2.4f, player.transform.position.x, 1);
        Assert.Equal("Idle", Stage.Anim(player.GetComponentInChildren<UnityArmatureComponent>()));
        EngineHost.Run(9);
        // With harmless false, after 9 s two 南瓜怪 enemies exist with solid colliders.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Count(e => e.name == "南瓜怪(Clone)"));
        Object.Destroy(GameObject.Find("CatLevel(Clone)"));
        EngineHost.Frame();

        NinjaManager.Instance.CreateLevel(3);
        EngineHost.Run(1);
        player = GameObject.Find("SushiLevel(Clone)/玩家");
        // A short upward swipe from the player spawns 小跳. Within 30 frames the player rises more
        // than 2 above its start, and after a second it has landed with 烟雾 playing.
        EngineHost.Press(new Vector2(0, -1));
        EngineHost.Frame();
        EngineHost.MoveTo(new Vector2(0, 0));
        EngineHost.Frame();
        EngineHost.Release();
        EngineHost.Frame();
        Assert.NotNull(GameObject.Find("小跳"));
        float floor = player.transform.position.y, top = floor;
        for (int i = 0; i < 30; i++)
        {
            EngineHost.Frame();
            top = System.Math.Max(top, player.transform.position.y);
        }
        Assert.True(top > floor + 2, "the ninja rose to " + top + " from " + floor);
        EngineHost.Run(1);
        Assert.True(GameObject.Find("SushiLevel(Clone)/Shadow/烟雾").GetComponent<ParticleSystem>().isPlaying);
        Object.Destroy(GameObject.Find("SushiLevel(Clone)"));
        EngineHost.Frame();

        EngineHost.Click(Btn("Select/Scroll/Page/Level2").gameObject);
        EngineHost.Run(2.6f);
        GameObject cannonPlayer = GameObject.Find("CannonLevel(Clone)/玩家");
        // A solid Enemy-tagged 炮弹 placed on the player makes it play Die. The timer text then
        // stays frozen for a second.
        GameObject bullet = EngineHost.Prefab(() => Stage.Box("炮弹", 0, 0, 1, 1, "Enemy").gameObject);
        Object.Instantiate(bullet).transform.position = cannonPlayer.transform.position;
        EngineHost.Frame();
        Assert.Equal("Die", Stage.Anim(cannonPlayer.GetComponentInChildren<UnityArmatureComponent>()));
        string left = GameObject.Find("Canvas/TimeBar/Time").GetComponent<Text>().text;
        EngineHost.Run(1);
        Assert.Equal(left, GameObject.Find("Canvas/TimeBar/Time").GetComponent<Text>().text);
        Assert.Null(GameObject.Find("Canvas/Fail"));
        EngineHost.Run(1.1f);
        // The Fail panel appears about 2 s after the hit, and a native ad is shown.
        Assert.NotNull(GameObject.Find("Canvas/Fail"));
        Assert.Contains("ShowMyNativeAd", EngineHost.AndroidCalls);
        // Fail's button reloads the scene. SetAgainUI then brings the Fail panel back so its Exit
        // can be clicked.
        EngineHost.Click(Btn("Fail/Panel/Button").gameObject);
        EngineHost.Run(0.5f);
        Assert.Equal(2, Stage.Loaded.Count);
        NinjaManager.Instance.SetAgainUI();
        EngineHost.Run(2.1f);
        EngineHost.Click(Btn("Fail/Panel/Exit").gameObject);
        Stage.RunUntilScene("游戏入口", 6);
        // Exit returns to 游戏入口 and the screen is landscape again.
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PauseStopsTimeOnceItsPanelIsInAndPagesMove()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("Chinese");
        Stage.Builders["SceneLoading"] = Scenes.Loading;
        Stage.Load("忍者小游戏", () => Build(true));
        EngineHost.Frame();
        Transform scroll = GameObject.Find("Canvas/Select/Scroll").transform;
        // Left slides the scroll 750 to the left in 0.6 s and enlarges Mark1. Right slides it
        // back, after which the Right button is no longer found.
        float x = scroll.localPosition.x;
        EngineHost.Click(Btn("Left").gameObject);
        EngineHost.Run(0.6f);
        Assert.Equal(x - 750, scroll.localPosition.x, 1);
        Assert.Equal(1.5f, GameObject.Find("Canvas/Mark1").transform.localScale.x, 2);
        Assert.NotNull(GameObject.Find("Canvas/Right"));
        EngineHost.Click(Btn("Right").gameObject);
        EngineHost.Run(0.6f);
        Assert.Equal(x, scroll.localPosition.x, 1);
        Assert.Null(GameObject.Find("Canvas/Right"));

        // Pause leaves time running until its 0.5 s panel entry ends, then sets timeScale to 0.
        EngineHost.Click(Btn("PauseBtn").gameObject);
        Assert.Equal(1, Time.timeScale);
        EngineHost.Run(0.5f);
        Assert.Equal(0, Time.timeScale);
        // Continue and Return both restore timeScale to 1, and Return goes back to 游戏入口.
        EngineHost.Click(Btn("PauseButtons/Continue").gameObject);
        Assert.Equal(1, Time.timeScale);
        EngineHost.Click(Btn("PauseBtn").gameObject);
        EngineHost.Run(0.5f);
        EngineHost.Click(Btn("PauseButtons/Return").gameObject);
        Assert.Equal(1, Time.timeScale);
        Stage.RunUntilScene("游戏入口", 6);
        Assert.Empty(EngineHost.Errors);
    }
}
