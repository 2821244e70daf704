/*
 * Builds the pill mini-game scene in code and drives it through three scripted runs: rolling and
 * lane flipping, dying with or without a shield or a video continue, and spending stars in the
 * mall. Build is passed to Stage.Load as the scene builder. Scenes.Add sets each component's
 * fields from the name-value pairs that follow it. Each test resets the stage and seeds
 * PlayerPrefs before loading, because the game reads them when the scene starts. It then advances
 * time with EngineHost.Run or Frame and checks positions, UI texts and saved prefs.
 */
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PillTests
{
    /// <summary>
    /// Makes a sprite object with the given tag. When collider is true it gets a trigger circle
    /// collider, and more can add extra components before the object is returned.
    /// </summary>
    private static GameObject Thing(string name, string tag, bool collider, System.Action<GameObject> more = null)
    {
        GameObject go = Scenes.Go(name);
        go.tag = tag;
        go.AddComponent<SpriteRenderer>();
        if (collider) go.AddComponent<CircleCollider2D>().isTrigger = true;
        more?.Invoke(go);
        return go;
    }

    /// <summary>
    /// The child Text named "数量" is the prop count the tests read through paths such as "Pro/数量".
    /// </summary>
    private static Button PropButton(string name, Transform parent)
    {
        Button b = Scenes.Button(name, parent);
        Scenes.Ui<Text>("数量", b.transform);
        return b;
    }

    public static void Build()
    {
        Stage.Basics();
        Sprite sprite = Resources.Load<Sprite>("LanguageLocalization/Sprites/CNSprite/UI/暂停菜单");
        GameObject bg = Scenes.Go("BG");
        Scenes.Go("Tile0", bg.transform, 0, 0);
        Scenes.Go("Tile1", bg.transform, 2, 0);
        // Two start tiles sit at x 0 and 2. The first test expects Tile0 to be gone and Tile
        // clones carrying the single obstacle prefab to exist once the ball has rolled on.
        Scenes.Add<PillBG>(bg, "_obstacle", new[] { EngineHost.Prefab(() => Thing("细菌", "Untagged", false)) },
            "_mapPrefab", EngineHost.Prefab(() => Scenes.Go("Tile")), "_bg", Scenes.Go("Back"), "_star", EngineHost.Prefab(() => Thing("Coin", "Untagged", false)));

        GameObject player = Scenes.Go("Player", null, 0, 2);
        // Gravity is zeroed so the ball keeps to its lane until a tap flips it.
        player.AddComponent<Rigidbody2D>().gravityScale = 0;
        player.AddComponent<CircleCollider2D>().radius = 0.4f;
        Scenes.Go("Ball", player.transform).AddComponent<SpriteRenderer>();
        Stage.Particles("无敌", player.transform);
        Stage.Particles("减速", player.transform);
        UnityArmatureComponent shield = Stage.Armature("Shield", player.transform);
        // The shield starts inactive. GameObject.Find only returns active objects, so a later Find
        // of "Player/Shield" shows whether the protection prop was used.
        shield.gameObject.SetActive(false);
        // The three skins differ only in rect width (1, 2, 3), so a test can tell which skin the
        // ball wears from its sprite width. PillSuck 2 gives width 3, and after the chest unlock
        // PillSuck 1 gives width 2.
        Sprite[] skins = { Sprite.Create(sprite.texture, new Rect(0, 0, 1, 1), Vector2.zero), Sprite.Create(sprite.texture, new Rect(0, 0, 2, 2), Vector2.zero),
            Sprite.Create(sprite.texture, new Rect(0, 0, 3, 3), Vector2.zero) };
        ParticleSystem die = EngineHost.Prefab(() => Scenes.Go("Die").AddComponent<ParticleSystem>().gameObject).GetComponent<ParticleSystem>();
        // The starting speed is 5, and the first test expects it to be above 5 after one second of
        // play.
        Scenes.Add<PillPlayer>(player, "_mapLength", 2f, "_playerSpeed", 5f, "_players", skins, "_protectionDB", shield, "_dieTexiaos", new[] { die, die, die, die });

        Transform canvas = Scenes.Ui("Canvas").transform;
        GameObject fail = Scenes.Ui("Fail", canvas), chest = Scenes.Ui("Chest", canvas);
        Button again = Scenes.Button("Again", fail.transform), home = Scenes.Button("Home", fail.transform);
        Button skin = Scenes.Button("Skin", chest.transform);
        Scenes.Add<PillChest>(chest, "_chestBtn", Scenes.Button("Open", chest.transform), "_chest", Scenes.Go("Box", chest.transform), "_light", Scenes.Go("Light"),
            "_plyaer2", skin, "_player3", sprite, "_mask", Scenes.Go("ChestMask"));
        // Both panels stay hidden until the game shows them. The tests find them only after a
        // death or a full progress bar.
        fail.SetActive(false);
        chest.SetActive(false);
        Scenes.Add<PillUI>(canvas.gameObject, "_starText", Scenes.Ui<Text>("Stars", canvas), "_lengthText", Scenes.Ui<Text>("Length", canvas),
            "_invincibleBtn", PropButton("Inv", canvas), "_protectionBtn", PropButton("Pro", canvas), "_decelerateBtn", PropButton("Dec", canvas),
            "_failPanel", fail, "_againBtn", again, "_homeBtn", home, "_chest", chest);
        GameObject mall = Scenes.Ui("Mall", canvas), mapPoint = Scenes.Ui("MapPoint", canvas);
        Image bar = Scenes.Ui<Image>("Bar", mapPoint.transform);
        bar.sprite = sprite;
        Scenes.Add<CommonProgress1>(bar.gameObject, "IsUI", true, "_img", bar, "MaxProgress", 1f);
        // The prices are 3, 2 and 1 stars. With 4 stars, BuyInv leaves 1, BuyDec leaves 0 and
        // BuyPro can no longer be afforded, which is the 1, 1, 0, 0 the mall test expects.
        Scenes.Add<PillMall>(mall, "_invincibleBtn", PropButton("BuyInv", mall.transform), "_invStar", 3, "_protectionBtn", PropButton("BuyPro", mall.transform),
            "_proStar", 2, "_decelerateBtn", PropButton("BuyDec", mall.transform), "_decStar", 1, "_star", Scenes.Ui<Text>("MallStars", mall.transform),
            "_exit", Scenes.Button("Exit", mall.transform), "_mapPoint", mapPoint, "_teXiao", Scenes.Ui<Text>("Plus", mall.transform));
        mall.SetActive(false);
        mapPoint.SetActive(false);
        Scenes.Add<PillPause>(Scenes.Ui("Pause", canvas), "_pausebtn", Scenes.Button("PauseBtn", canvas),
            "_images", new[] { Scenes.Ui<Image>("Dim", canvas), Scenes.Ui<Image>("Board", canvas) }, "_continuebtn", Scenes.Button("Continue", canvas),
            "_returnbtn", Scenes.Button("Return", canvas), "_mallBtn", Scenes.Button("MallBtn", canvas), "_mall", mall, "_player", player, "_mapPoint", mapPoint);
        Stage.VideoOffer(canvas, 3);
        GameObject hand = Scenes.Go("Hand");
        // The type is fully qualified because DragonBones, imported above, also declares an
        // Animation type.
        hand.AddComponent<UnityEngine.Animation>();
        hand.SetActive(false);
        Scenes.Add<PromptingHand>(Scenes.Go("PromptingHand"), "_hand", hand);
        // The Record particle prefab is what the first test finds as "Record(Clone)" after the
        // length beats the stored PillMaxLenth.
        Scenes.Add<PillManager>(Scenes.Go("PillManager"), "_texiao", EngineHost.Prefab(() => Scenes.Go("Record").AddComponent<ParticleSystem>().gameObject).GetComponent<ParticleSystem>());
    }

    /// <summary>
    /// Each call builds a fresh trigger prefab with the given tag, and a Star also gets PillStar.
    /// Callers position the clone with At.
    /// </summary>
    private static GameObject Place(string name, string tag, float x, float y) => Object.Instantiate(EngineHost.Prefab(() =>
        Thing(name, tag, true, g => { if (tag == "Star") g.AddComponent<PillStar>(); })));

    private static void At(GameObject go, float x, float y) => go.transform.position = new Vector3(x, y, 0);
    private static Text Txt(string path) => GameObject.Find("Canvas/" + path).GetComponent<Text>();

    [Fact]
    public void TheBallRollsFlipsCollectsAndStopsAtTheFirstTips()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("Chinese");
        // A stored best of 1 means a run of length 2 sets a new record. PillSuck 2 selects the
        // third skin.
        PlayerPrefs.SetInt("PillMaxLenth", 1);
        PlayerPrefs.SetInt("PillSuck", 2);
        Stage.Load("药丸小游戏", Build);
        GameObject player = GameObject.Find("Player");
        GameObject star = Place("Star", "Star", 0, 0);
        At(star, 6, -2);
        EngineHost.Run(1);
        float speed = Scenes.Get<float>(player.GetComponent<PillPlayer>(), "_playerSpeed");
        Assert.True(speed > 5);
        // The camera is expected to lead the ball by 7 units on x.
        Assert.Equal(player.transform.position.x + 7, Camera.main.transform.position.x, 1);
        Assert.Equal("1", Txt("Stars").text);
        Assert.Equal(1, PlayerPrefs.GetInt("PillStar"));
        // A tap flips the ball to the other lane. The next checks require it to keep moving
        // forward during the flip and to settle at y −2 within 0.3 s.
        EngineHost.Tap(new Vector2(player.transform.position.x, 0));
        float x = player.transform.position.x;
        EngineHost.Run(0.1f);
        Assert.True(player.transform.position.x > x + 0.3f, "the ball stalled at " + player.transform.position.x + " from " + x);
        EngineHost.Run(0.2f);
        Assert.Equal(-2, player.transform.position.y, 2);
        EngineHost.Run(2.5f);
        Assert.True(int.Parse(Txt("Length").text) >= 2);
        Assert.NotNull(GameObject.Find("Record(Clone)"));
        Assert.NotNull(GameObject.Find("BG/Tile(Clone)/细菌(Clone)"));
        Assert.Null(GameObject.Find("BG/Tile0"));
        Assert.Equal(3, player.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.rect.width);

        // A Tips object two units ahead on the ball's lane must halt the ball, show the hand and
        // play the guide voice.
        GameObject tips = Place("Tips", "Tips", 0, 0);
        At(tips, player.transform.position.x + 2, -2);
        EngineHost.Run(1);
        float stop = player.transform.position.x;
        EngineHost.Run(0.5f);
        Assert.Equal(stop, player.transform.position.x);
        Assert.True(GameObject.Find("Hand") != null);
        Assert.Equal("点击屏幕改变球的位置，避开障碍物", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
        // A tap over UI must be ignored, so the hand stays and the ball stays put. Only the next
        // tap off the UI hides the hand and resumes rolling.
        EngineHost.PointerOverUI = true;
        EngineHost.Tap(new Vector2(stop, 0));
        EngineHost.PointerOverUI = false;
        EngineHost.Run(0.5f);
        Assert.True(GameObject.Find("Hand") != null);
        Assert.Equal(stop, player.transform.position.x);
        EngineHost.Tap(new Vector2(stop, 0));
        Assert.Null(GameObject.Find("Hand"));
        EngineHost.Run(0.5f);
        Assert.True(player.transform.position.x > stop);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ObstaclesEndTheRunUnlessShieldedOrContinuedByVideo()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("Chinese");
        // One stored protection prop makes the Pro counter drop from 1 to 0 when it is clicked.
        PlayerPrefs.SetInt("PillPro", 1);
        Stage.Load("药丸小游戏", Build);
        GameObject player = GameObject.Find("Player");
        // With this flag set, the first death shows the video offer instead of the fail panel.
        PillManager.Instance()._watchVideoContinue = true;
        EngineHost.Frame();
        At(Place("Star", "Star", 0, 0), player.transform.position.x + 1, 2);
        EngineHost.Run(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("PillStar"));
        Assert.Equal("1", Txt("Stars").text);
        EngineHost.Click(GameObject.Find("Canvas/Pro"));
        Assert.Equal("0", Txt("Pro/数量").text);
        Assert.True(GameObject.Find("Player/Shield") != null);
        // The shield absorbs the first hit and plays its Die animation while the player stays
        // active. The next obstacle kills the ball.
        At(Place("摆锤", "Obstacle", 0, 0), player.transform.position.x + 1.5f, 2);
        EngineHost.Run(0.5f);
        Assert.True(player.activeSelf);
        Assert.Equal("Die", Stage.Anim(player.transform.Find("Shield").GetComponent<UnityArmatureComponent>()));

        At(Place("夹子", "Obstacle", 0, 0), player.transform.position.x + 1.5f, 2);
        EngineHost.Run(0.5f);
        Assert.False(player.activeSelf);
        Assert.NotNull(GameObject.Find("Die(Clone)"));
        Assert.NotNull(GameObject.Find("Canvas/Offer"));
        // Completing the video revives the ball and makes it invincible, so the obstacle placed
        // after 3.2 s does no harm. After 5 more seconds a hit kills again and the fail panel
        // appears.
        WatchVideoContinue.Instance.AfterVideoBasketBall();
        EngineHost.Run(3.2f);
        Assert.True(player.activeSelf);
        Assert.True(Scenes.Get<bool>(player.GetComponent<PillPlayer>(), "_invincibleBool"));
        At(Place("风车", "Obstacle", 0, 0), player.transform.position.x + 1.5f, 2);
        EngineHost.Run(0.5f);
        Assert.True(player.activeSelf);
        EngineHost.Run(5);
        At(Place("细菌", "Obstacle", 0, 0), player.transform.position.x + 2.5f, 2);
        EngineHost.Run(0.5f);
        Assert.False(player.activeSelf);
        Assert.NotNull(GameObject.Find("Canvas/Fail"));
        int length = int.Parse(Txt("Length").text);
        // On the final death the shown length is saved as both the total distance and the new
        // best, because the stored best started below it.
        Assert.Equal(length, PlayerPrefs.GetInt("PillTotalDis"));
        Assert.Equal(length, PlayerPrefs.GetInt("PillMaxLenth"));

        Stage.Load("药丸小游戏", Build);
        PillManager.Instance()._watchVideoContinue = true;
        player = GameObject.Find("Player");
        EngineHost.Frame();
        At(Place("细菌", "Obstacle", 0, 0), player.transform.position.x + 1.5f, 2);
        EngineHost.Run(0.5f);
        EngineHost.Click(GameObject.Find("Canvas/Offer/No"));
        Assert.NotNull(GameObject.Find("Canvas/Fail"));
        EngineHost.Click(GameObject.Find("Canvas/Fail/Again"));
        EngineHost.Frame();
        // Three loads are expected: the two explicit Stage.Load calls and the reload triggered by
        // Again.
        Assert.Equal(3, Stage.Loaded.Count);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheMallSellsPropsThePropsWorkAndAFullBarGivesTheNextSkin()
    {
        Stage.Reset();
        LanguageLocalization.SetLanguage("Chinese");
        // 4 stars pay for exactly two of the three props. The stored distance of 520 is expected
        // to fill the map bar, whose width must then equal the sprite's texture width.
        PlayerPrefs.SetInt("PillStar", 4);
        PlayerPrefs.SetInt("PillTotalDis", 520);
        Stage.Load("药丸小游戏", Build);
        GameObject player = GameObject.Find("Player");
        EngineHost.Frame();
        EngineHost.Click(GameObject.Find("Canvas/PauseBtn"));
        // Pausing hides the ball until Continue brings it back.
        Assert.False(player.activeSelf);
        EngineHost.Run(0.5f);
        Image bar = GameObject.Find("Canvas/MapPoint/Bar").GetComponent<Image>();
        Assert.Equal(bar.sprite.texture.width, bar.GetComponent<RectTransform>().sizeDelta.x);
        EngineHost.Click(GameObject.Find("Canvas/MallBtn"));
        EngineHost.Frame();
        foreach (string buy in new[] { "BuyInv", "BuyDec", "BuyPro" }) EngineHost.Click(GameObject.Find("Canvas/Mall/" + buy));
        Assert.Equal(new[] { 1, 1, 0, 0 }, new[] { "PillInv", "PillDec", "PillPro", "PillStar" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.Equal("0", Txt("Mall/MallStars").text);
        EngineHost.Click(GameObject.Find("Canvas/Mall/Exit"));
        Assert.Equal("1", Txt("Inv/数量").text);
        EngineHost.Run(0.5f);
        Assert.NotNull(GameObject.Find("Canvas/Chest"));
        EngineHost.Click(GameObject.Find("Canvas/Continue"));
        EngineHost.Run(0.5f);
        Assert.True(player.activeSelf);

        EngineHost.Click(GameObject.Find("Canvas/Pro"));
        // Protection was not bought, so clicking Pro with a count of 0 must not show the shield.
        Assert.Null(GameObject.Find("Player/Shield"));
        EngineHost.Click(GameObject.Find("Canvas/Inv"));
        // Invincibility switches the body to Static, and it is expected back to Dynamic after
        // about 5 s.
        Assert.Equal(RigidbodyType2D.Static, player.GetComponent<Rigidbody2D>().bodyType);
        EngineHost.Run(5.1f);
        Assert.Equal(RigidbodyType2D.Dynamic, player.GetComponent<Rigidbody2D>().bodyType);
        EngineHost.Click(GameObject.Find("Canvas/Dec"));
        Assert.True(GameObject.Find("Player/减速").GetComponent<ParticleSystem>().isPlaying);
        EngineHost.Run(0.5f);
        Assert.True(Scenes.Get<float>(player.GetComponent<PillPlayer>(), "_playerSpeed") < 10);

        EngineHost.Click(GameObject.Find("Canvas/Chest/Open"));
        Assert.True(GameObject.Find("Canvas/Chest/Box") != null);
        // Taking the chest skin sets PillSuck to 1 and resets the total distance to 0. It also
        // reloads the scene, which makes the second load. After that reload the ball wears the
        // width-2 skin.
        EngineHost.Click(GameObject.Find("Canvas/Chest/Skin"));
        EngineHost.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("PillSuck"));
        Assert.Equal(0, PlayerPrefs.GetInt("PillTotalDis"));
        Assert.Equal(2, Stage.Loaded.Count);
        EngineHost.Frame();
        Assert.Equal(2, GameObject.Find("Player/Ball").GetComponent<SpriteRenderer>().sprite.rect.width);
        Assert.Empty(EngineHost.Errors);
    }
}
