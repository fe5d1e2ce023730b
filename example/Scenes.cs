// The scenes, built in code as Unity would load them: the game's scripts with their inspector values.
// Art is blank: sprites carry names only.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// One Sprite per name, shared across every build and scene. A later call with a different size
    /// gets the first size. Equal names give the same instance, so HomeTrain's first head sprite is
    /// the very Sprite the Head child shows.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// The root objects of the scene being built. Build switches each of them on at the end; Hidden
    /// takes one out so it stays off.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    static bool unlockAll;

    // Registers every scene in build order.
    public static void Register(bool unlockAllLevel)
    {
        // The flag is stored before any scene is built, because Home reads it only when a load
        // runs its builder.
        unlockAll = unlockAllLevel;
        // Each registration stores a builder, so a scene's objects are made again from scratch on
        // every load.
        Engine.RegisterScene("Home", () => Build(Home));
        Engine.RegisterScene("Level1", () => Build(() => Level(0, 0)));
        Engine.RegisterScene("Level2", () => Build(() => Level(1, 0)));
        // Scene numbers are one above the level index the scripts get. "Level1" is Level(0, 0),
        // and "Level3.2" is Level(2, 2). The loops add 13 × 3 = 39 scenes, for 42 in all.
        for (int n = 3; n <= 15; n++)
            for (int m = 1; m <= 3; m++)
            {
                // Copies of the loop variables. A for-loop variable is one variable shared by
                // every lambda. Without these copies, every scene would build Level(15, 4), the
                // values the loops end on.
                int level = n - 1, subLevel = m;
                Engine.RegisterScene("Level" + n + "." + m, () => Build(() => Level(level, subLevel)));
            }
    }

    static Sprite Art(string name, float width = 1, float height = 1)
    {
        // Width and height only count on the first call for a name.
        if (!sprites.TryGetValue(name, out Sprite sprite)) sprites[name] = sprite = new Sprite(name, width, height);
        return sprite;
    }

    // Objects are made inactive, given their values, then switched on in order, so each Awake finds
    // what it looks up.
    static void Build(Action scene)
    {
        // Without this, roots left from the previous build would be switched on again.
        roots.Clear();
        scene();
        // Roots start in the order they were made, so LevelPass and AdManager from Common wake
        // before the rest. The loop runs over a copy, so a change to the list during activation
        // cannot break it.
        foreach (GameObject root in roots.ToArray()) root.SetActive(true);
    }

    /// <summary>
    /// Only a root is switched off. A child stays active itself but is inactive in the hierarchy
    /// until its root starts. The position is set after parenting.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string tag = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.parent = parent;
        }
        go.transform.position = new Vector3(x, y, 0);
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>
    /// Fields are set by name right after the component is added. The object is still inactive at
    /// that point, so the values are in place before Awake runs.
    /// </summary>
    static T Add<T>(GameObject go, params (string field, object value)[] values) where T : Component
    {
        T c = go.AddComponent<T>();
        foreach (var (field, value) in values) Engine.SetField(c, field, value);
        return c;
    }

    static TextMeshProUGUI Label(string name, Transform parent, string text = "")
    {
        return Add<TextMeshProUGUI>(Obj(name, parent), ("text", text));
    }

    // Stays inactive when the scene starts.
    static GameObject Hidden(GameObject root)
    {
        // Works only for roots. A child is not in the list, so removing it changes nothing, and it
        // starts with its parent.
        roots.Remove(root);
        return root;
    }

    /// <summary>
    /// The extra component types go to the GameObject constructor before the Button is added. A
    /// null action leaves a button with no listener.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction onClick, params Type[] components)
    {
        Button button = Obj(name, parent, components: components).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static void Common()
    {
        // Every scene brings its own LevelPass and AdManager. The clips and IDs given here reach
        // the game only through the copy that is kept.
        GameObject pass = Obj("LevelPass");
        AudioSource audio = Add<AudioSource>(pass);
        Add<LevelPass>(pass, ("audio", audio), ("clickSfx", new AudioClip("click")), ("whistleSfx", new AudioClip("whistle")),
            ("rightSfx", new AudioClip("right")), ("wrongSfx", new AudioClip("wrong")));
        Add<AdManager>(Obj("AdManager"), ("AndroidUnityRewardID", "1234567"),
            ("interstitialID", "interstitial-unit"), ("bannerID", "banner-unit"));
    }

    static void Home()
    {
        Common();
        // Camera.main finds the camera by the "MainCamera" tag.
        GameObject main = Obj("Main Camera", tag: "MainCamera");
        Add<Camera>(main);
        Add<SetCameraAspect>(main);
        Add<CameraAspectRatio>(main);
        Add<Camera>(Obj("UI Camera", tag: "MyCamera"));

        GameObject background = Obj("Background");
        // A 2 × 2 sprite, where every other sprite here is 1 × 1.
        Add<SpriteRenderer>(background, ("sprite", Art("background", 2, 2)));
        Add<SpriteFitter>(background);
        GameObject bottom = Obj("BottomSprite");
        Add<SpriteRenderer>(bottom, ("sprite", Art("bottom")));
        Add<BottomSprite>(bottom);
        GameObject border = Obj("ScreenBorder");
        Add<SpriteRenderer>(border, ("sprite", Art("border")));
        Add<ScreenBorder>(border);

        GameObject train = Obj("HomeTrain");
        Add<SpriteRenderer>(Obj("Head", train.transform), ("sprite", Art("head_red")));
        Add<HomeTrain>(train, ("headSprite", new[] { Art("head_red"), Art("head_blue"), Art("head_green") }));
        GameObject target = Obj("OrbitTarget");
        Add<TestCircular>(Obj("Orbiter", null, 1, 0), ("target", target.transform), ("speed", 45f));

        GameObject ui = Obj("HomeUI");
        Animator animator = Add<Animator>(ui);
        HomeUI homeUI = Add<HomeUI>(ui, ("unlockAllLevel", unlockAll), ("privacyPolicyUrl", "https://example.com/privacy-policy"));
        Button play = Btn("BUTTON_Play", null, homeUI.ToLevel, typeof(RectTransform));
        Add<SetupButtons>(play.gameObject);
        // The button is made with no action, because the SoundManager it calls is added to the
        // same object afterwards.
        Button sound = Btn("BUTTON_Sound", null, null);
        Image soundImage = Add<Image>(sound.gameObject);
        SoundManager soundManager = Add<SoundManager>(sound.gameObject, ("soundImage", soundImage), ("soundOn", Art("sound_on")), ("soundOff", Art("sound_off")));
        sound.onClick.AddListener(soundManager.OnSoundButtonClicked);
        Btn("BUTTON_PrivacyPolicy", null, homeUI.OnPrivacyPolicyButtonClicked);
        Add<GetHighscore>(Label("TEXT_Highscore", Obj("Highscore").transform).gameObject);

        GameObject select = Obj("LevelSelect");
        // Each slot has the children Frame, Lock, Shadow and Label, in that order.
        var slots = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            Button slot = Btn("BUTTON_Slot" + (i + 1), select.transform, null);
            Add<Image>(slot.gameObject);
            Obj("Frame", slot.transform);
            Obj("Lock", slot.transform);
            Obj("Shadow", slot.transform);
            Label("Label", slot.transform);
            slots[i] = slot.gameObject;
        }
        // Only the third slot gets this script.
        Add<TextButtonChanger>(slots[2]);

        // Hidden, so the panel is off until something switches it on.
        GameObject panel = Hidden(Obj("SubLevelPanel"));
        SubLevelPanel subLevel = Add<SubLevelPanel>(panel, ("levelText", Add<Text>(Obj("TEXT_Level", panel.transform))),
            ("starText", Add<Text>(Obj("TEXT_Star", panel.transform))), ("scoreStar", Art("star")), ("greyStar", Art("grey")));
        var rows = new Transform[3];
        // Three rows of four star images, each switched off by itself. These stars stay off even
        // after the panel is shown.
        for (int r = 0; r < 3; r++)
        {
            rows[r] = Obj("Row" + (r + 1), panel.transform).transform;
            for (int s = 0; s < 4; s++)
            {
                GameObject star = Obj("Star", rows[r]);
                Add<Image>(star);
                star.SetActive(false);
            }
            // A copy taken per pass, because the lambda would otherwise see r after the loop ends.
            // BUTTON_SubLevel2 passes 2.
            int subLevelToGo = r + 1;
            Btn("BUTTON_SubLevel" + subLevelToGo, panel.transform, () => subLevel.OnButtonClicked(subLevelToGo));
        }
        // Closing hides the panel directly, with no script involved.
        Btn("BUTTON_CloseSubLevel", panel.transform, () => panel.SetActive(false));
        // These public fields are set directly rather than through Add. The panel is still off at
        // this point.
        subLevel.levelA = rows[0];
        subLevel.levelB = rows[1];
        subLevel.levelC = rows[2];

        // Unlike the offer panel in the levels, this one is not hidden, so it starts active.
        GameObject offer = Obj("PANEL_Offer");
        Label("TEXT_Offer", offer.transform, "No more ads");
        InAppManager inApp = Add<InAppManager>(offer, ("AndroidNonConsumableProductID", "com.example.traingame.noads"),
            ("IOSNonConsumableProductID", "com.example.traingame.ios.noads"));
        Btn("BUTTON_Buy", offer.transform, inApp.BuyNonConsumable);
        Add<RestorePurchase>(offer, ("restoreButton", Btn("BUTTON_Restore", offer.transform, inApp.RestorePurchases)));
        Btn("BUTTON_NoAds", null, () => offer.SetActive(true));

        // Slots are those made above. Unlock sprites are index 0 locked and index 1 unlocked. The
        // animator is the one on HomeUI's object.
        HomeLevelManager levels = Add<HomeLevelManager>(Obj("HomeLevelManager"), ("levels", 15), ("levelObject", slots),
            ("levelUnlockSprites", new[] { Art("locked"), Art("unlocked") }), ("subLevelPanel", subLevel), ("animator", animator));
        Btn("BUTTON_Next", select.transform, levels.NextPage);
        Btn("BUTTON_Previous", select.transform, levels.PreviousPage);
        Btn("BUTTON_Back", select.transform, homeUI.ToHome);
    }

    // A train: GameTrain, its sound, a collider and a sprite on a child, heading up.
    static GameObject Train(string name, float straightSpeed, int trainIndex, Transform parent = null)
    {
        // Every train starts at (0, -3), the point where the level places its Gate.
        GameObject train = Obj(name, parent, 0, -3, "Train");
        Add<AudioSource>(train);
        Add<CircleCollider2D>(train, ("radius", 0.1f));
        // Index 0 is red and any other index is blue, matching the station colours in Level.
        Add<SpriteRenderer>(Obj("Sprite", train.transform), ("sprite", Art(trainIndex == 0 ? "train_red" : "train_blue")));
        Add<GameTrain>(train, ("straightSpeed", straightSpeed), ("curvingSpeed", 90f), ("trainIndex", trainIndex));
        return train;
    }

    static GameObject Trigger(string name, Transform parent, float x, float y, float radius, string tag = null)
    {
        GameObject go = Obj(name, parent, x, y, tag);
        Add<CircleCollider2D>(go, ("radius", radius));
        return go;
    }

    static void Level(int level, int subLevel)
    {
        Common();
        // The Gate is the child, placed at (0, -3) under its tagged parent.
        Obj("Gate", Obj("Rel_Gerbang", tag: "Rel_Gerbang").transform, 0, -3);
        // The prefab's root is taken out of the start list before MakePrefab, so the template
        // never starts. Trains made later from it are the level's.
        GameObject prefab = Engine.MakePrefab(Hidden(Train("Train", 0.7f, 0)));

        // The switch: path 0 runs straight up to station 0; path 1 holds a right curve to station 1.
        GameObject rail = Trigger("Rel_Switch", null, 0, 0, 0.5f);
        Add<SpriteRenderer>(rail, ("sprite", Art("switch")));
        GameObject straight = Obj("Rel_Lurus", rail.transform);
        GameObject bend = Obj("Rel_Belok", rail.transform);
        // Begin sits at (0, 0), 1 unit from the pivot at (1, 0). End sits at (1, 1.02), 1.02 units
        // from the pivot. From End a train heading right meets station 1 at (3, 1).
        GameObject curve = Obj("Belok", bend.transform, 0, 0, "Belok_Kanan");
        Obj("Pivot", curve.transform, 1, 0);
        Trigger("Belok_Begin", curve.transform, 0, 0, 0.1f, "Belok_Begin");
        Trigger("Belok_End", curve.transform, 1, 1.02f, 0.1f, "Belok_End");
        Add<GameRailManagerLimit>(Trigger("Rel_Limit", rail.transform, 0.5f, 0.5f, 1f));
        // Array order sets the path numbers: index 0 is straight, index 1 is the bend.
        GameRailManager rails = Add<GameRailManager>(rail, ("railPaths", new[] { straight, bend }));

        for (int i = 0; i < 2; i++)
        {
            // Station 0 sits at (0, 3), straight up from the start at (0, -3). Station 1 sits at
            // (3, 1).
            GameObject station = Trigger("Stasiun_" + i, null, i == 0 ? 0 : 3, i == 0 ? 3 : 1, 0.3f, "Stasiun");
            Add<SpriteRenderer>(station, ("sprite", Art(i == 0 ? "station_red" : "station_blue")));
            Add<Animator>(station);
            Add<GameStation>(station, ("stationIndex", i));
        }

        Label("Text", Obj("PANEL_JumlahKereta").transform);
        Label("Text", Obj("PANEL_JumlahNyawa").transform);
        // Level index 14 is the scenes "Level15.1" to "Level15.3". They get no time panel.
        if (level != 14) Label("Text", Obj("PANEL_JumlahWaktu").transform);
        Btn("BUTTON_Pause", null, null);

        GameObject result = Obj("PANEL_Result");
        Obj("Background", result.transform);
        Label("TEXT_Result", result.transform);
        Label("TEXT_CorrectLabel", result.transform, "Correct");
        Label("TEXT_Correct", result.transform);
        Label("TEXT_TotalLabel", result.transform, "Trains");
        Label("TEXT_Total", result.transform);
        for (int i = 1; i <= 3; i++)
        {
            GameObject star = Obj("STAR_" + i, result.transform);
            Add<Image>(star, ("sprite", Art("star")));
            star.SetActive(false);
        }
        Btn("BUTTON_Home", result.transform, null);
        Btn("BUTTON_Retry", result.transform, null);
        Btn("BUTTON_Next", result.transform, null);

        GameObject pause = Obj("PANEL_Pause");
        Obj("Background", pause.transform);
        Label("TEXT_Paused", pause.transform, "PAUSED");
        Btn("BUTTON_PauseHome", pause.transform, null);
        Btn("BUTTON_PauseRetry", pause.transform, null);
        Btn("BUTTON_Resume", pause.transform, null);

        // Hidden here, so the offer appears only when switched on. Both buttons go through
        // AdManager.singleton, read at click time. That is the copy kept from the first scene, not
        // this scene's copy, which removed itself.
        GameObject offer = Hidden(Obj("PANEL_Offer"));
        Label("TEXT_Offer", offer.transform, "Watch a video for one more life?");
        Btn("BUTTON_Watch", offer.transform, () => AdManager.singleton.ShowRewardedVideo());
        Btn("BUTTON_NoThanks", offer.transform, () => AdManager.singleton.LoadOfferLevel());

        // Always made, but it gets text, a highscore and a Go button only at level 14.
        GameObject tutorialFive = Hidden(Obj("PANEL_TutorialFive"));
        if (level == 14)
        {
            Label("TEXT_Tutorial", tutorialFive.transform, "Route every train to its colour. How long can you last?");
            Add<GetHighscore>(Label("TEXT_Highscore", Obj("Highscore").transform).gameObject);
        }

        GameObject manager = Obj("GameTrainManager");
        Add<AudioSource>(manager);
        // Level 0 gets 2 trains and level 1 gets 4, both with no timers. Level 2 gets {1, 5, 5}
        // and a count of 0. Level 14 gets no timers and a count of 0.
        GameTrainManager game = Add<GameTrainManager>(manager, ("level", level), ("subLevel", subLevel), ("trainPrefab", prefab),
            ("availableTrainSprites", new[] { Art("train_red"), Art("train_blue") }), ("nyawaCount", 3), ("panelOffer", offer),
            ("tutorialFive", tutorialFive), ("timerList", level <= 1 || level == 14 ? new float[0] : new[] { 1f, 5f, 5f }),
            ("trainCount", level == 0 ? 2 : level == 1 ? 4 : 0), ("startTimerValueMin", 3f), ("startTimerValueMax", 4f),
            ("timerValueMinDiff", 0.2f), ("timerValueMaxDiff", 0.2f), ("timerValueMinLimit", 2f), ("timerValueMaxLimit", 2.5f), ("scoreDiff", 5));
        // Added after the manager exists, because the button calls game.Go. As a child of the
        // hidden panel, it starts off.
        if (level == 14) Btn("BUTTON_Go", tutorialFive.transform, game.Go);

        if (level == 0)
        {
            // Hints: stop at the switch, then a second train.
            GameObject tutorial = Obj("GameTutorial");
            // The trains are roots and so start active, unlike the prefab. The list order is
            // train, hint, train, hint, hand. The first train is blue (index 1), the second red.
            Add<GameTutorial>(tutorial, ("tutorialObject", new[] { Train("TutorialTrain1", 0.5f, 1), Label("HINT_TapSwitch", tutorial.transform, "Tap the switch").gameObject,
                Train("TutorialTrain2", 0.5f, 0), Label("HINT_Colour", tutorial.transform, "Each train goes to its colour").gameObject,
                Label("HINT_Hand", tutorial.transform, "(tap)").gameObject }));
        }
        else if (level == 1)
        {
            GameObject tutorial = Obj("GameTutorialTwo");
            // Trains fill indexes 0, 2, 4, 6 and 7. Hints fill the other ten, so each of the 15
            // slots is set once. objects[4] is TutorialTrain3, a red train, since colours[2] is 0.
            var objects = new GameObject[15];
            int[] trains = { 0, 2, 4, 6, 7 };
            int[] colours = { 1, 1, 0, 0, 1 };
            for (int i = 0; i < 5; i++) objects[trains[i]] = Train("TutorialTrain" + (i + 1), 0.5f, colours[i]);
            foreach (int i in new[] { 1, 3, 5, 8, 9, 10, 11, 12, 13, 14 }) objects[i] = Label("HINT_" + i, tutorial.transform, "Hint " + i).gameObject;
            // A station with index 1 but with no collider or sprite, unlike the real stations.
            GameObject demo = Obj("Stasiun_Demo", null, -3, 1);
            Add<Animator>(demo);
            Add<GameStation>(demo, ("stationIndex", 1));
            // Set after GameRailManager was added but before activation, so the rail's Awake
            // already sees tutorial mode. The tutorial gets the switch object itself.
            Engine.SetField(rails, "isTutorial", true);
            Engine.SetField(rails, "gameTutorialTwo", Add<GameTutorialTwo>(tutorial, ("tutorialObject", objects), ("gameRailManager", rail), ("trainStation", demo)));
        }
    }
}
