// The start's scene: builds the objects that the engine's scene and prefabs would hold, with the
// fields the scripts read wired and blank placeholder art.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds everything in code. The prefabs, flags and screens are made first while
/// Engine.buildingPrefabs is true, and then the live objects with their fields wired to them. The
/// two static fields let Program reach the input gate and the drag target.
/// </summary>
public static class Scene
{
    /// <summary>UI input is refused while this object is inactive (the overlay is showing).</summary>
    public static GameObject eventSystem;
    /// <summary>
    /// Holds PlayerEvent, which gets Program.Drag's pointer calls.
    /// </summary>
    public static GameObject touchPanel;

    /// <summary>
    /// SetParent with false keeps the new object's local transform as made instead of keeping its
    /// world position.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// RectTransform is added after the given components.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] components) => Make(name, parent, components.Append(typeof(RectTransform)).ToArray());

    /// <summary>
    /// Text comes first, so extras such as Outline are added after it.
    /// </summary>
    static GameObject Label(string name, Transform parent, string text = "", params Type[] more)
    {
        var g = Ui(name, parent, more.Prepend(typeof(Text)).ToArray());
        g.GetComponent<Text>().text = text;
        return g;
    }

    /// <summary>A fresh start: drops any earlier scene, then builds the prefabs and the scene.</summary>
    public static void Build()
    {
        // Reset has to come before anything is made, because Build is the fresh start for a whole
        // run.
        Engine.Reset();
        // This stays true through the flags, cars, levels, list prefabs and screens, and is
        // cleared before the first live object, the camera.
        Engine.buildingPrefabs = true;
        // The driver table must be loaded before the flag loop and before PlayerCountryCode reads
        // items[0].
        CarInfoItem.LoadJson();
        // Distinct gives one sprite per country, even if several drivers shared one, each under
        // "UI/Guoqi/" plus the code.
        foreach (var code in CarInfoItem.items.Select(i => i.Country).Distinct())
        {
            Engine.AddResource("UI/Guoqi/" + code, new Sprite { name = "Flag" + code });
        }
        // Three 1x1 textures each; the cars share the arrays.
        Texture[] bodies = Enumerable.Range(1, 3).Select(i => (Texture)new Texture2D(1, 1) { name = "Body" + i }).ToArray();
        Texture[] faces = Enumerable.Range(1, 3).Select(i => (Texture)new Texture2D(1, 1) { name = "Face" + i }).ToArray();
        // A bare object with no components, shared by both car prefabs as the collision effect.
        var effect = Make("CollisionEF", null);

        var aiCar = Car("AICar", typeof(AICar), bodies, faces, effect);
        // Only the AI car gets a NavMeshAgent; the player car has none.
        aiCar.AddComponent<NavMeshAgent>();
        // The name and flag sit under one Info child, so the AI script can treat them as one
        // object.
        var info = Make("Info", aiCar.transform);
        var ai = aiCar.GetComponent<AICar>();
        ai.infoGameObject = info;
        ai.nameGameObject = Make("Name", info.transform, typeof(TextMesh));
        ai.conutryGameObject = Make("Flag", info.transform, typeof(SpriteRenderer));

        var playerCar = Car("PlayerCar", typeof(PlayerCar), bodies, faces, effect);
        // The kill tip starts inactive under the player car.
        var tip = Make("KillTip", playerCar.transform, typeof(TextMesh));
        tip.SetActive(false);
        playerCar.GetComponent<PlayerCar>().killTipGameObject = tip;

        // Each call makes a square map with that many AI markers. For example, Level1 is 40 by 40
        // with six markers, each 40 * 0.3 = 12 units from the middle.
        var levels = new[]
        {
            Level("Level1", 40, 6),
            Level("Level2", 36, 5),
            Level("Level3", 44, 7),
        };

        // The arena list and report item are registered as resources, to be loaded by path rather
        // than held by a field.
        var arenaList = Ui("ArenaList", null, typeof(ArenaListUI));
        Engine.AddResource("Prefab/UI/ArenaList", arenaList);
        var item = Ui("ReportItem", null);
        Ui("Country", item.transform, typeof(Image));
        Label("Rank", item.transform);
        Label("Name", item.transform);
        Label("Killed", item.transform);
        Ui("Bg", item.transform, typeof(Image));
        Engine.AddResource("Prefab/UI/Item/ReportItem", item);
        // The screens are built while the prefab flag is still set, so they count as prefabs too.
        var screens = Screens();
        Engine.buildingPrefabs = false;

        var camera = Make("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        // The main camera is tagged MainCamera and tilted 60 degrees down about x.
        camera.transform.rotation = Quaternion.Euler(60, 0, 0);
        var victoryCamera = Make("VictoryCamera", null, typeof(Camera));
        victoryCamera.SetActive(false);

        // All the managers share one object.
        var game = Make("GameManager", null, typeof(GameManager), typeof(SaveManager), typeof(AdsManager), typeof(PurchaseManager),
            typeof(LocalNotificationManager), typeof(GameCenterManager), typeof(FrameController));
        var manager = game.GetComponent<GameManager>();
        manager.levelScenes = levels;
        manager.aiCarPrefab = aiCar;
        manager.playerCarPrefab = playerCar;
        manager.victoryCm = victoryCamera;
        manager.pushContent = "Your car is waiting: come back and bump them all off the map!";
        // The player takes the first driver's country.
        manager.PlayerCountryCode = CarInfoItem.items[0].Country;

        // Made active, so commands are accepted from the start. The same object is handed to HUDUI
        // below.
        eventSystem = Make("EventSystem", null, typeof(EventSystem));
        var canvas = Ui("Canvas", null, typeof(UIManager));
        var ui = canvas.GetComponent<UIManager>();
        ui.waitingPrefab = screens[0];
        ui.rewardAdPrefab = screens[1];
        ui.readyingPrefab = screens[2];
        ui.victoryPrefab = screens[3];
        ui.scorePrefab = screens[4];
        ui.resultPrefab = screens[5];
        ui.settingPrefab = screens[6];
        ui.arenaResultPrefab = screens[7];

        var hud = Ui("HUD", canvas.transform);
        // The HUD and its tree start inactive.
        hud.SetActive(false);
        var hudUI = hud.AddComponent<HUDUI>();
        hudUI.progressObj = Ui("Progress", hud.transform);
        // This is the same object that Program checks before each input command.
        hudUI.eventsystem = eventSystem;
        hudUI.waitingObj = Label("Waiting", hud.transform, "Loading...");
        hudUI.successObj = Label("Success", hud.transform, "Success");
        hudUI.failObj = Label("Fail", hud.transform, "Failed");
        ui.hud = hud;

        // A child of the canvas with a RectTransform, so Program.Drag can reach it through the
        // static field.
        touchPanel = Ui("TouchPanel", canvas.transform, typeof(PlayerEvent));

        var debug = Ui("DebugGM", canvas.transform, typeof(DebugGMUI));
        var gm = debug.GetComponent<DebugGMUI>();
        gm.itemsObj = Ui("Items", debug.transform);
        // The three InputFields sit under Items, which starts inactive.
        gm.levelObj = Ui("Level", gm.itemsObj.transform, typeof(InputField));
        gm.playerLevelObj = Ui("PlayerLevel", gm.itemsObj.transform, typeof(InputField));
        gm.proxyObj = Ui("Proxy", gm.itemsObj.transform, typeof(InputField));
        gm.itemsObj.SetActive(false);
        gm.removeAdBtn = Ui("RemoveAd", debug.transform, typeof(Button));
        // The remove-ad button gets a Text child named Text.
        Label("Text", gm.removeAdBtn.transform);
    }

    static GameObject Car(string name, Type script, Texture[] bodies, Texture[] faces, GameObject effect)
    {
        // A Rigidbody with a radius-1 solid sphere for the body. The script type passed in is
        // added first, and Scene later reads it through Car.
        var car = Make(name, null, script, typeof(Rigidbody), typeof(SphereCollider));
        car.GetComponent<SphereCollider>().radius = 1;
        var model = Make("Model", car.transform);
        var mesh = Make("Mesh", model.transform, typeof(SkinnedMeshRenderer));
        // Two materials: Face at index 0 and Body at index 1.
        mesh.GetComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { new Material { name = "Face" }, new Material { name = "Body" } };
        // A trigger sphere child named Exit carries CarExit, which points back to the car.
        var exit = Make("Exit", car.transform, typeof(SphereCollider), typeof(CarExit));
        exit.GetComponent<SphereCollider>().isTrigger = true;
        exit.GetComponent<CarExit>().carObject = car;
        var c = car.GetComponent<Car>();
        c.carBodyTextures = bodies;
        c.carFaceTextures = faces;
        c.carModel = model;
        c.collisionPrefab = effect;
        // Sets speed to 6 instead of Car's field default of 10.
        c.speed = 6;
        return car;
    }

    /// <summary>A square map of the given size, with AI spawn markers in a ring and the player's in the middle.</summary>
    static GameObject Level(string name, float size, int cars)
    {
        var level = Make(name, null);
        var map = Make("Map", level.transform, typeof(BoxCollider));
        map.tag = "Map";
        var box = map.GetComponent<BoxCollider>();
        // The box is one unit thick, with its centre lowered half a unit, so its top face lies at
        // the Map's y = 0.
        box.size = new Vector3(size, 1, size);
        box.center = new Vector3(0, -0.5f, 0);
        // Made as a child of Map because LocalNavMeshBuilder reads its parent's BoxCollider in
        // OnEnable.
        Make("NavMesh", map.transform, typeof(LocalNavMeshBuilder));
        var markers = Make("AiCars", level.transform);
        for (int i = 0; i < cars; i++)
        {
            // Spaces the markers evenly around the ring. For 6 cars on a size of 40, i = 1 gives
            // 60 degrees and a position of about (10.39, 0, 6).
            float angle = i * 2 * Mathf.PI / cars;
            Make("Pos" + i, markers.transform).transform.localPosition = new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle)) * size * 0.3f;
        }
        // The player's marker is at the level's origin, the middle of the map.
        Make("PlayerTemp", level.transform);
        return level;
    }

    /// <summary>The eight screen prefabs, in UIManager's order.</summary>
    static GameObject[] Screens()
    {
        var waiting = Ui("WaitingUI", null, typeof(WaitingUI));
        var w = waiting.GetComponent<WaitingUI>();
        w.levelUpObj = Ui("LevelUp", waiting.transform);
        w.gradeText = Label("Grade", w.levelUpObj.transform, "", typeof(Outline));
        // The level-up tip starts hidden; WaitingUI.LevelUp turns it on.
        w.levelUpObj.SetActive(false);
        // WaitingUI.Start fills this InputField with the saved player name.
        w.nameObj = Ui("Name", waiting.transform, typeof(InputField));

        var reward = Ui("RewardADUI", null, typeof(RewardADUI));
        reward.GetComponent<RewardADUI>().watchBtn = Ui("Watch", reward.transform, typeof(Button));
        Label("Text", reward.transform, "Watch a video for 2 lives?");

        var readying = Ui("ReadyingUI", null, typeof(ReadyingUI));
        readying.GetComponent<ReadyingUI>().textObj = Label("Text", readying.transform, "", typeof(Outline));
        // The readying screen's bottom panel is passed as a Transform, not as a GameObject.
        readying.GetComponent<ReadyingUI>().bottomPannel = Ui("Bottom", readying.transform).transform;

        var victory = Ui("VictoryUI", null, typeof(VictoryUI));
        victory.GetComponent<VictoryUI>().victoryTipGameObject = Label("Tip", victory.transform);

        var score = Ui("ScoreUI", null, typeof(ScoreUI));
        var s = score.GetComponent<ScoreUI>();
        s.scoreGameObject = Label("Score", score.transform);
        s.lifeGameBoxObject = Ui("LifeBox", score.transform);
        s.lifeGameObject = Label("Life", s.lifeGameBoxObject.transform);
        s.timeStringObject = Ui("TimeBox", score.transform);
        s.timeObject = Label("Time", s.timeStringObject.transform);

        var result = Ui("ResultUI", null, typeof(ResultUI));
        var r = result.GetComponent<ResultUI>();
        r.continueBtn = Ui("Continue", result.transform, typeof(Button));
        r.removeAdBtn = Ui("RemoveAd", result.transform, typeof(Button));
        r.rankText = Label("Rank", result.transform);
        r.killText = Label("Kill", result.transform);
        r.killerText = Label("Killer", result.transform);
        r.scorePannel = Ui("ScorePannel", result.transform);
        r.bottomPannel = Ui("Bottom", result.transform).transform;

        var setting = Ui("SettingUI", null, typeof(SettingUI));
        var st = setting.GetComponent<SettingUI>();
        st.shakeGameObject = Ui("Shake", setting.transform, typeof(Image));
        // Index 0 is the off sprite and index 1 the on sprite.
        st.shakeImages = new[] { new Sprite { name = "ShakeOff" }, new Sprite { name = "ShakeOn" } };
        st.leaderboardGameObject = Ui("Leaderboard", setting.transform, typeof(Button));

        var arena = Ui("ArenaResult", null, typeof(ArenaResult));
        var a = arena.GetComponent<ArenaResult>();
        a.pannelObj = Ui("Pannel", arena.transform);
        a.killerObj = Label("Killer", a.pannelObj.transform);
        // The content object carries a GridLayoutGroup, which lays out any children added under
        // it.
        a.scrollContent = Ui("Content", a.pannelObj.transform, typeof(GridLayoutGroup));
        a.continueBtn = Ui("Continue", a.pannelObj.transform, typeof(Button));
        a.removeAdBtn = Ui("RemoveAd", a.pannelObj.transform, typeof(Button));

        // The order must match the order Build assigns: waiting, reward ad, readying, victory,
        // score, result, setting, arena result.
        return new[] { waiting, reward, readying, victory, score, result, setting, arena };
    }
}
