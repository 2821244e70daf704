/*
 * Plays the stop-car mini-game with the real manager, UI, spawner, traffic light and car scripts,
 * wired through their serialized fields by Build. Build creates the canvas popups and a live Map0
 * under Manager, plus three map prefabs for later levels. AddTips must follow Build because it
 * looks up Manager/Map0/Light. The tests tap the light to toggle red and green, and they drive
 * waiting-car and crash failures, the video-continue offer, pause and the tutorial crossing. The
 * tests read progress from the Stop child's presence, the Count and Wait texts, voice clip names
 * and PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StopCarTests
{
    /// <summary>
    /// Each car has two box colliders: the body, then a trigger shifted 1.2 up that acts as its
    /// sensor. Crash disables the second one by index, so the order of these AddComponent calls
    /// matters. Gravity is 0 so cars stay on their lane.
    /// </summary>
    private static GameObject CarPrefab() => EngineHost.Prefab(() =>
    {
        GameObject car = Scenes.Go("Car");
        car.tag = "Car";
        Stage.Armature("Body", car.transform);
        Scenes.Go("Fan", car.transform).SetActive(false);
        Stage.Particles("Boom", car.transform);
        car.AddComponent<BoxCollider2D>();
        BoxCollider2D sensor = car.AddComponent<BoxCollider2D>();
        sensor.isTrigger = true;
        sensor.offset = new Vector2(0, 1.2f);
        car.AddComponent<Rigidbody2D>().gravityScale = 0;
        car.AddComponent<MiniStopCarTargetCar>();
        return car;
    });

    /// <summary>
    /// Builds one level map: a spawn point 30 left of the map origin, the light's 2 × 8 trigger at
    /// the origin on layer 10, a Wall trigger at x 12 and an EndWaitCar trigger at x 3.
    /// </summary>
    private static GameObject Map(string name, bool tutorial, Transform parent, float timeMax)
    {
        GameObject map = Scenes.Go(name, parent);
        GameObject birth = Scenes.Go("车流出生点", map.transform, -30, 0);
        Scenes.Go("Point", birth.transform);
        // Scenes.Add takes alternating field names and values. The tutorial flag goes to both the
        // spawner and the light as WhetherLevel.
        Scenes.Add<MiniStopCarPlaceOfBirth>(birth, "WhetherLevel", tutorial, "_timemax", timeMax, "_cars", new[] { CarPrefab() }, "_dir", -90,
            "_carspeed", 4f, "_cardistancebool", true);
        BoxCollider2D lightBox = Stage.Box("Light", 0, 0, 2, 8, "Untagged", map.transform);
        lightBox.isTrigger = true;
        GameObject light = lightBox.gameObject;
        light.layer = 10;
        BoxCollider2D stopper = Stage.Box("Stop", 0, 0, 1, 2, "TrafficLight", light.transform);
        stopper.isTrigger = true;
        // Stop starts inactive. The tests treat its presence under the light as the red light
        // being on.
        stopper.gameObject.SetActive(false);
        Scenes.Go("Arrow", light.transform);
        Scenes.Go("Red", light.transform).AddComponent<SpriteRenderer>();
        Scenes.Go("Green", light.transform);
        Stage.Particles("GreenPs", light.transform);
        Stage.Particles("RedPs", light.transform);
        // The light's Mask is the same layer 10 as the light object. _sprites has two empty slots.
        Scenes.Add<MiniStopCarTrafficLight>(light, "WhetherLevel", tutorial, "Mask", (LayerMask)(1 << 10), "_childbool", false,
            "_sprites", new Sprite[2]);
        Stage.Box("Wall", 12, 0, 1, 4, "Wall", map.transform).isTrigger = true;
        Stage.Box("EndWaitCar", 3, 0, 1, 4, "Untagged", map.transform).isTrigger = true;
        return map;
    }

    /// <summary>
    /// Builds a popup root with Dim, a Board panel and buttons B then A. It returns A and hands out
    /// B and the Board through out parameters, so tests click by child path such as Canvas/Next/A.
    /// </summary>
    private static Button Pair(string name, Transform canvas, out Button second, out GameObject ui)
    {
        GameObject root = Scenes.Ui(name, canvas);
        Scenes.Go("Dim", root.transform);
        ui = Scenes.Ui("Board", root.transform);
        second = Scenes.Button("B", root.transform);
        Button first = Scenes.Button("A", root.transform);
        return first;
    }

    /// <summary>
    /// Wires a full level: hidden Next, Again and PauseRoot popups, a hidden Mask with three text
    /// labels, MiniStopCarUI on the canvas, and MiniStopCarManager. The UI gets the Thanks object
    /// only when tutorial is true. maxcar is the level's car goal and shows as the "/5" in the
    /// Count text with the default.
    /// </summary>
    public static MiniStopCarManager Build(bool tutorial, int maxcar = 5)
    {
        Stage.Basics().orthographicSize = 10;
        Transform canvas = Scenes.Ui("Canvas").transform;
        Button next0 = Pair("Next", canvas, out Button next1, out GameObject nextUI), again0 = Pair("Again", canvas, out Button again1, out GameObject againUI);
        Button pause1 = Pair("PauseRoot", canvas, out Button pause2, out GameObject pauseUI);
        next0.transform.parent.gameObject.SetActive(false);
        again0.transform.parent.gameObject.SetActive(false);
        pause1.transform.parent.gameObject.SetActive(false);
        GameObject mask = Scenes.Ui("Mask", canvas);
        mask.AddComponent<Image>();
        foreach (string t in new[] { "maxcar", "level", "waitcar" }) Scenes.Ui<Text>(t, mask.transform);
        mask.SetActive(false);
        GameObject thanks = Scenes.Go("Thanks");
        thanks.SetActive(false);
        Scenes.Add<MiniStopCarUI>(canvas.gameObject, "_carcount", Scenes.Ui<Text>("Count", canvas), "_nextBtn", new[] { next0, next1 }, "_nextUI", nextUI,
            "_againBtn", new[] { again0, again1 }, "_againUI", againUI, "_pauseBtn", new[] { Scenes.Button("Pause", canvas), pause1, pause2 },
            "_pauseUI", pauseUI, "_waitCarUI", Scenes.Ui<Text>("Wait", Scenes.Ui("WaitBar", canvas).transform), "_mask", mask,
            "_level", Scenes.Ui<Text>("Level", canvas), "_nextTexiao", tutorial ? thanks : null);
        GameObject manager = Scenes.Go("Manager");
        // Three map prefabs, Map0 to Map2, all built without the tutorial flag. Moving on clones
        // one of them, which is why Manager/Map1(Clone) is checked later.
        GameObject[] levels = Enumerable.Range(0, 3).Select(i => EngineHost.Prefab(() => Map("Map" + i, false, null, 6))).ToArray();
        GameObject tipsBone = Scenes.Go("TipsBoard");
        UnityArmatureComponent tipsDB = Stage.Armature("TipsDB", tipsBone.transform);
        tipsBone.SetActive(false);
        GameObject[] points = { Scenes.Go("Point1"), Scenes.Go("Point2") };
        foreach (GameObject p in points) p.SetActive(false);
        // One particle prefab serves as both _uiTexiao and _texiao.
        ParticleSystem fx = EngineHost.Prefab(() => Scenes.Go("Fx").AddComponent<ParticleSystem>().gameObject).GetComponent<ParticleSystem>();
        return Scenes.Add<MiniStopCarManager>(manager, "WhetherLevel", tutorial, "TeXiaos", Scenes.Go("TeXiaos").transform, "_levels", levels,
            "_level", Map("Map0", tutorial, manager.transform, 6), "_points", points, "_maxcar", maxcar, "_uiTexiao", fx, "_texiao", fx, "_tipsDB", tipsDB);
    }

    /// <summary>Sends a car without its distance sensor head-on into the leading car.</summary>
    private static void Crash()
    {
        // The lead car is the live car (still carrying MiniStopCarTargetCar) furthest along +x.
        GameObject lead = GameObject.FindGameObjectsWithTag("Car").Where(c => c.GetComponent<MiniStopCarTargetCar>() != null)
            .OrderByDescending(c => c.transform.position.x).First();
        GameObject oncoming = Object.Instantiate(CarPrefab());
        // Index 1 is the sensor trigger added second in CarPrefab.
        oncoming.GetComponents<BoxCollider2D>()[1].enabled = false;
        // Turned 90° about z and placed 6 units ahead of the lead, so the two meet head-on within
        // the 2.5 s run.
        oncoming.transform.rotation = Quaternion.Euler(0, 0, 90);
        oncoming.transform.parent = lead.transform.parent;
        oncoming.transform.position = lead.transform.position + new Vector3(6, 0, 0);
        EngineHost.Run(2.5f);
        // Both cars losing MiniStopCarTargetCar is how the test sees the crash was handled.
        Assert.True(lead.GetComponent<MiniStopCarTargetCar>() == null && oncoming.GetComponent<MiniStopCarTargetCar>() == null);
    }

    /// <summary>
    /// Builds the tutorial overlay with Step0 to Step4, only Step0 active, and gives it to Map0's
    /// light through its private _tips and _tipsBool fields.
    /// </summary>
    private static void AddTips()
    {
        Transform tips = Scenes.Go("Tips").transform;
        Scenes.Go("Hint", tips);
        GameObject[] steps = Enumerable.Range(0, 5).Select(i => Scenes.Go("Step" + i, tips)).ToArray();
        foreach (GameObject s in steps.Skip(1)) s.SetActive(false);
        SpriteRenderer lightTips = Scenes.Go("LightTips").AddComponent<SpriteRenderer>();
        lightTips.gameObject.SetActive(false);
        MiniStopCarTips t = Scenes.Add<MiniStopCarTips>(tips.gameObject, "_arrow", Scenes.Go("Arrow"), "_jumpOver", Scenes.Button("Skip"),
            "_tips", steps, "_light", Scenes.Go("TipLight").AddComponent<SpriteRenderer>(), "_lightTips", lightTips);
        MiniStopCarTrafficLight light = GameObject.Find("Manager/Map0/Light").GetComponent<MiniStopCarTrafficLight>();
        Scenes.Set(light, "_tips", t);
        Scenes.Set(light, "_tipsBool", true);
    }

    /// <summary>
    /// (0, 3) falls inside the light's 2 × 8 trigger, which spans y −4 to 4 around the map origin.
    /// </summary>
    private static void TapLight() => EngineHost.Tap(new Vector2(0, 3));
    private static string Text(string path) => GameObject.Find("Canvas/" + path).GetComponent<Text>().text;

    [Fact]
    public void RedLightStopsCarsGreenSendsThemToTheTargetAndTheNextLevelIsHarder()
    {
        Stage.Reset();
        Stage.Load("miniStopCarSmallGame", () =>
        {
            Build(false);
            AddTips();
        });
        EngineHost.Frame();
        // On the first frame the game stores a wait-car limit of 8. The NextLevel calls later
        // lower it to 7.
        Assert.Equal(8, PlayerPrefs.GetInt("StopWaitCar"));
        // A tap while the pointer is over UI must be ignored, so Stop stays absent.
        EngineHost.PointerOverUI = true;
        TapLight();
        EngineHost.PointerOverUI = false;
        Assert.Null(GameObject.Find("Manager/Map0/Light/Stop"));
        Assert.Empty(EngineHost.Errors);
        TapLight();
        // Stop appearing marks red, and the red-light voice clip plays with it.
        Assert.True(GameObject.Find("Manager/Map0/Light/Stop") != null);
        Assert.Equal("红灯", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
        EngineHost.Run(8);
        GameObject first = GameObject.FindGameObjectsWithTag("Car").OrderByDescending(c => c.transform.position.x).First();
        // Precision 0 rounds both values to whole units, so any lead-car x from −2.5 to −1.5
        // passes. That is short of the light at x 0, and the car counts as 1 of 8 waiting.
        Assert.Equal(-1.7f, first.transform.position.x, 0);
        Assert.StartsWith("1/8", Text("WaitBar/Wait"));
        Assert.Equal("Brake", Stage.Anim(first.GetComponentInChildren<UnityArmatureComponent>()));
        // Green removes Stop and moves the tips on to Step3.
        TapLight();
        Assert.Null(GameObject.Find("Manager/Map0/Light/Stop"));
        Assert.NotNull(GameObject.Find("Tips/Step3"));
        var heard = new List<string>();
        // Polls 120 frames and records each distinct clip name, so the order of the two tutorial
        // voice lines can be checked.
        for (int i = 0; i < 120; i++)
        {
            EngineHost.Frame();
            string clip = VoiceManager.Instance.GetComponent<AudioSource>().clip?.name;
            if (clip != null && !heard.Contains(clip)) heard.Add(clip);
        }
        Assert.Equal(new[] { "这里显示通关所需的车辆数", "这里显示最大等待的车辆数" }, heard.Where(c => c.StartsWith("这里")));
        // Unity's == treats a destroyed object as null. Together with Count at 1/5, this shows the
        // first car was delivered and removed.
        Assert.True(first == null);
        Assert.StartsWith("1/5", Text("Count"));
        Assert.Equal("0/8", Text("WaitBar/Wait"));
        // Runs one second at a time for at most 40 s, until the Next popup is found.
        for (float t = 0; t < 40 && GameObject.Find("Canvas/Next") == null; t += 1) EngineHost.Run(1);
        Assert.Equal("5/5", Text("Count"));
        // Once the goal is met, the number of cars must not grow over the next 6 s.
        int cars = GameObject.FindGameObjectsWithTag("Car").Length;
        EngineHost.Run(6);
        Assert.True(GameObject.FindGameObjectsWithTag("Car").Length <= cars);

        EngineHost.Click(GameObject.Find("Canvas/Next/A"));
        // Clicking Next stores max car 10 and level 2 right away. The next map appears within 2.2
        // s and Map0 is removed.
        Assert.Equal(new[] { 10, 2 }, new[] { PlayerPrefs.GetInt("StopCarMaxCar"), PlayerPrefs.GetInt("StopCarLevel") });
        EngineHost.Run(2.2f);
        Assert.NotNull(GameObject.Find("Manager/Map1(Clone)"));
        Assert.Null(GameObject.Find("Manager/Map0"));
        // Two more NextLevel calls take the stored values to wait-car 7 and max car 20.
        MiniStopCarManager.Instance.NextLevel();
        MiniStopCarManager.Instance.NextLevel();
        Assert.Equal(7, PlayerPrefs.GetInt("StopWaitCar"));
        Assert.Equal(20, PlayerPrefs.GetInt("StopCarMaxCar"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TooManyWaitingCarsOrACrashFailTheLevel()
    {
        Stage.Reset();
        // Again reloads through SceneLoading, so its builder is needed. Two entries in Loaded are
        // the level plus SceneLoading.
        Stage.Builders["SceneLoading"] = Scenes.Loading;
        Stage.Load("miniStopCarSmallGame", () => Build(false));
        EngineHost.Frame();
        TapLight();
        EngineHost.Run(8);
        var manager = MiniStopCarManager.Instance;
        // After six added waiting cars, the first car's Fan shows and the too-many-waiting warning
        // plays. A seventh still shows no Again popup after 1.1 s. An eighth plays the crash
        // voice, calls ShowMyNativeAd and shows Again.
        for (int i = 0; i < 6; i++) manager.AddWaitCar(true);
        Assert.True(GameObject.FindGameObjectsWithTag("Car").First().transform.Find("Fan").gameObject.activeSelf);
        Assert.Equal("等待的车辆太多了", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
        manager.AddWaitCar(true);
        EngineHost.Run(1.1f);
        Assert.Null(GameObject.Find("Canvas/Again"));
        manager.AddWaitCar(true);
        Assert.Equal("糟糕撞车了", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
        EngineHost.Run(1.1f);
        Assert.Contains("ShowMyNativeAd", EngineHost.AndroidCalls);
        Assert.NotNull(GameObject.Find("Canvas/Again"));
        EngineHost.Click(GameObject.Find("Canvas/Again/A"));
        EngineHost.Frame();
        Assert.Equal(2, Stage.Loaded.Count);

        // A second fresh run in the same test covers the video-continue path. Reset also clears
        // Builders, so SceneLoading is registered again.
        Stage.Reset();
        Stage.Builders["SceneLoading"] = Scenes.Loading;
        Stage.Load("miniStopCarSmallGame", () =>
        {
            // With _watchVideoContinue set, a crash shows the offer built by Stage.VideoOffer (1 s
            // countdown) instead of Again.
            Build(false)._watchVideoContinue = true;
            Stage.VideoOffer(GameObject.Find("Canvas").transform, 1);
        });
        LanguageLocalization.SetLanguage("Chinese");
        EngineHost.Run(1);
        Crash();
        Assert.NotNull(GameObject.Find("Canvas/Offer"));
        Assert.Null(GameObject.Find("Canvas/Again"));
        // Declining the offer brings up Again within 1.1 s, and Again reloads via SceneLoading.
        EngineHost.Click(GameObject.Find("Canvas/Offer/No"));
        EngineHost.Run(1.1f);
        Assert.NotNull(GameObject.Find("Canvas/Again"));
        EngineHost.Click(GameObject.Find("Canvas/Again/A"));
        EngineHost.Run(1);
        Assert.Equal(2, Stage.Loaded.Count);
        // After the reload the offer appears again. Accepting it through AfterVideoBasketBall
        // replaces Map0 with a fresh Map0(Clone) whose spawner makes new cars.
        Crash();
        Assert.NotNull(GameObject.Find("Canvas/Offer"));
        WatchVideoContinue.Instance.AfterVideoBasketBall();
        EngineHost.Run(1.5f);
        Assert.Null(GameObject.Find("Manager/Map0"));
        Assert.NotNull(GameObject.Find("Manager/Map0(Clone)/车流出生点/Car(Clone)"));
        // A crash after the video continue shows no offer, only Again.
        Crash();
        Assert.Null(GameObject.Find("Canvas/Offer"));
        EngineHost.Run(1.1f);
        Assert.NotNull(GameObject.Find("Canvas/Again"));

        // The Pause button sets Time.timeScale to 0 and a second click sets it back to 1.
        // PauseRoot/B then leads to the entry scene.
        EngineHost.Click(GameObject.Find("Canvas/Pause"));
        EngineHost.Run(0.2f);
        Assert.Equal(0, Time.timeScale);
        EngineHost.Click(GameObject.Find("Canvas/Pause"));
        Assert.Equal(1, Time.timeScale);
        EngineHost.Click(GameObject.Find("Canvas/PauseRoot/B"));
        Stage.RunUntilScene("游戏入口", 6);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FirstLevelTeachesThePedestrianCrossingAndThanksThePlayer()
    {
        Stage.Reset();
        Stage.Load("StopCar", () =>
        {
            // Tutorial build with a goal of one car, plus tips and a kinematic walker that starts
            // at y −6 with speed 1.
            MiniStopCarManager m = Build(true, 1);
            AddTips();
            GameObject walker = Stage.Box("Walker", 0, -6, 0.5f, 0.5f, "Player").gameObject;
            walker.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Scenes.Add<MiniStopCarLevelPlayer>(walker, "_speed", 1f);
        });
        EngineHost.Frame();
        Assert.Equal("注意这边的来车", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
        // After 3.2 s the TipsBoard armature plays step. After 1.2 s more, Point1 and tips Step1
        // are shown.
        EngineHost.Run(3.2f);
        Assert.Equal("step", Stage.Anim(GameObject.Find("TipsBoard/TipsDB").GetComponent<UnityArmatureComponent>()));
        EngineHost.Run(1.2f);
        Assert.NotNull(GameObject.Find("Point1"));
        Assert.NotNull(GameObject.Find("Tips/Step1"));
        GameObject walker = GameObject.Find("Walker");
        EngineHost.Run(1);
        // Rounded to whole units, the walker must wait between y −4.5 and −3.5 until red is on.
        float waiting = walker.transform.position.y;
        Assert.Equal(-4.25f, waiting, 0);
        TapLight();
        Assert.NotNull(GameObject.Find("Tips/Step2"));
        Assert.NotNull(GameObject.Find("Manager/Map0/Light/Red"));
        EngineHost.Run(1);
        // Within a second of red, the walker has moved more than 0.5 up.
        Assert.True(walker.transform.position.y > waiting + 0.5f);
        EngineHost.Run(10);
        GameObject car = GameObject.FindGameObjectsWithTag("Car").OrderByDescending(c => c.transform.position.x).First();
        Assert.Equal("Brake", Stage.Anim(car.GetComponentInChildren<UnityArmatureComponent>()));
        // With the walker gone, green lets the single car finish the level, and the Thanks object
        // shows within 8 s.
        Object.Destroy(walker);
        TapLight();
        EngineHost.Run(8);
        Assert.NotNull(GameObject.Find("Thanks"));
        EngineHost.Click(GameObject.Find("Canvas/Next/A"));
        EngineHost.Frame();
        // Pressing Next in the tutorial hides the Point1 marker.
        Assert.Null(GameObject.Find("Point1"));
        Assert.Empty(EngineHost.Errors);
    }
}
