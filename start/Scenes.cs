// The host's part of scene loading: builds the four scenes and the prefabs in code, in place of
// the scene files. Art is blank placeholders named after what they would show.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// These statics outlive scene builds, and levelPrefs being non-null is what tells BuildPrefabs
    /// that the shared prefabs already exist.
    /// </summary>
    static LevelPrefs levelPrefs;
    static GameObject levelButtonPrefab;
    static GameObject backgroundPrefab;
    static GameObject dropPrefab;
    static GameObject dropAddPrefab;
    static GameObject soundPrefab;

    /// <summary>
    /// Pairs scene indices 0 to 3 with their builders; when each builder runs is left to the
    /// Engine.
    /// </summary>
    public static void Register()
    {
        Engine.Register(0, "Intro", BuildIntro);
        Engine.Register(1, "MainMenu", BuildMainMenu);
        Engine.Register(2, "Levels", BuildLevels);
        Engine.Register(3, "Gameplay", BuildGameplay);
    }

    #region Scenes

    /// <summary>
    /// Only this builder calls BuildKeptObjects, so the sound manager, shadow, popup, ads and
    /// analytics objects come into being only when Intro is built.
    /// </summary>
    static void BuildIntro()
    {
        // Prefabs must exist first because BuildKeptObjects hands soundPrefab to the SoundManager.
        BuildPrefabs();
        BuildKeptObjects();
        Make("Helper", null, 0, 0).AddComponent<Helper>();
        MakeButton<Button>("GoTo3D", operationType.GoTo3D, null, 0, 1);
        MakeButton<Button>("No", operationType.No, null, 0, 0);
        MakeButton<Button>("Never", operationType.Never, null, 0, -1);
    }

    static void BuildMainMenu()
    {
        BuildPrefabs();
        MakeButton<Button>("Play", operationType.GoToMap, null, 0, 1.5f);
        MakeButton<Button>("Rate", operationType.Rate, null, 0, 0.5f);
        MakeButton<Button>("Leaderboard", operationType.Leaderboard, null, 0, -0.5f);
        MakeButton<Button>("RemoveAdsMenu", operationType.RemoveAdsMenu, null, 0, -1.5f);
        MakeButton<Button>("Exit", operationType.Exit, null, 0, -4.2f);
        GameObject panel = Make("SettingsPanel", null, 1.6f, -3);
        // The Settings button keeps the panel as its one additional object.
        MakeButton<Button>("Settings", operationType.Settings, null, -1.6f, -3).additionals = new[] { panel };
        MakeSwitch("Music", operationType.Music, panel.transform, 0.4f);
        MakeSwitch("Sound", operationType.Sound, panel.transform, -0.4f);
        panel.SetActive(false);
        GameObject score = Make("Score", null, 0, 3.5f);
        Text(score, "");
        score.AddComponent<Score>();
    }

    static void BuildLevels()
    {
        BuildPrefabs();
        // Map gets the shared LevelPrefs and the level and background prefabs built once in
        // BuildPrefabs.
        Map map = Make("Map", null, 0, 0).AddComponent<Map>();
        map.levelPrefs = levelPrefs;
        map.levelPrefab = levelButtonPrefab;
        map.bgPrefab = backgroundPrefab;
        map.startPos = new Vector3(-1.5f, 1.5f, -0.5f);
        map.delay = 1.5f;
        map.levelScale = 1;
        // Next and previous sit at x 2.2 and -2.2 in the bottom row, either side of the Menu
        // button at x 0.
        map.buttonNext = MakeButton<Button>("NextWorld", operationType.NextWorld, null, 2.2f, -4.2f).gameObject;
        map.buttonPrev = MakeButton<Button>("PrevWorld", operationType.PrevWorld, null, -2.2f, -4.2f).gameObject;
        // StarsCount, Score and Hints share the top row at y 4.3 (x -2, 0, 2), with World just
        // below at y 3.5.
        map.starsCountText = Text(Make("StarsCount", null, -2, 4.3f), "");
        map.scoreText = Text(Make("Score", null, 0, 4.3f), "");
        map.worldText = Text(Make("World", null, 0, 3.5f), "");
        map.hintsCount = Text(Make("Hints", null, 2, 4.3f), "");
        MakeButton<Button>("Menu", operationType.GoToMenu, null, 0, -4.2f);
    }

    static void BuildGameplay()
    {
        BuildPrefabs();
        GameObject main = Make("MainController", null, 0, 0);
        MainController controller = main.AddComponent<MainController>();
        // The controller's picture is its own MainController object.
        controller.Picture = main;
        controller.levelPrefs = levelPrefs;
        controller.dropPrefab = dropPrefab;
        controller.dropPrefabAdd = dropAddPrefab;
        // The plus buttons are round and hidden at start, and their x values -1.2, 0 and 1.2 match
        // the counters on the next line, in the same R, G, B order.
        controller.plusButtons = new[]
        {
            MakeButton<Button>("AddR", operationType.AddR, null, -1.2f, -2.2f, false, null, true).transform,
            MakeButton<Button>("AddG", operationType.AddG, null, 0, -2.2f, false, null, true).transform,
            MakeButton<Button>("AddB", operationType.AddB, null, 1.2f, -2.2f, false, null, true).transform,
        };
        controller.countersPlaces = new[] { MakeCounter("CounterR", -1.2f, Color.red), MakeCounter("CounterG", 0, Color.green), MakeCounter("CounterB", 1.2f, Color.blue) };
        // Success and Fail are both at y -4.3, so their buttons share the bottom row with Ok and
        // ResetColor at x 1.1 and 2.2. All of these start hidden.
        GameObject success = Make("Success", null, 0, -4.3f);
        MakeButton<Button>("NextLevel", operationType.GoToNextLevel, success.transform, -2.2f, 0, true);
        MakeButton<Button>("Share", operationType.Share, success.transform, -1.1f, 0, true);
        controller.successButtons = success.transform;
        GameObject fail = Make("Fail", null, 0, -4.3f);
        MakeButton<Button>("Restart", operationType.Restart, fail.transform, 0, 0, true);
        controller.failButtons = fail.transform;
        // Ok and ResetColor are kept in locals because the tutorial receives them too.
        Button ok = MakeButton<Button>("Ok", operationType.Apply, null, 1.1f, -4.3f, true);
        Button resetColor = MakeButton<Button>("ResetColor", operationType.ResetColor, null, 2.2f, -4.3f, true);
        controller.btnOk = ok.transform;
        controller.btnResetColor = resetColor.transform;
        controller.btnStartGame = MakeButton<Button>("StartLevel", operationType.StartLevel, null, 0, -1).transform;
        controller.changePartButton = MakeButton<Button>("ChangePart", operationType.ChangePart, null, 2.2f, -1).transform;
        controller.truePlace = Make("TruePlace", null, 6, 2.5f).transform;
        Button map = MakeButton<Button>("Map", operationType.GoToMap, null, -2.2f, 4.4f);
        controller.menuButton = map.transform;
        // Tip sits at local 0,0 under TipHolder, so it appears at 2.2, 4.4.
        Button tip = MakeButton<Button>("Tip", operationType.Tip, Make("TipHolder", null, 2.2f, 4.4f).transform, 0, 0);
        // The Tip button's collider starts disabled, so it cannot be tapped as built.
        tip.GetComponent<BoxCollider2D>().enabled = false;
        controller.hintButton = tip.transform;
        // HintsCount is a child of the Tip button, offset to its lower right and slightly nearer
        // in z.
        controller.hintsCount = Text(Make("HintsCount", tip.transform, 0.4f, -0.3f, -0.02f), "");
        controller.iconDrop = Art("IconDrop");
        controller.iconDone = Art("IconDone");
        controller.resultObj = MakeResult(controller);
        MakeTutorial(ok, resetColor, map, tip);
        Make("NativeShare", null, 0, 0).AddComponent<NativeShare>();
    }

    #endregion

    #region Kept objects and prefabs

    static void BuildKeptObjects()
    {
        GameObject sound = Make("SoundManager", null, 0, 0);
        sound.AddComponent<AudioSource>();
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager.soundPrefab = soundPrefab;
        // Clips are indexed by (int)type, which relies on SoundType values running from 0 to count
        // minus 1 without gaps.
        soundManager.clips = new AudioClip[Enum.GetValues(typeof(SoundType)).Length];
        foreach (SoundType type in Enum.GetValues(typeof(SoundType)))
        {
            // None gets no clip; every other value gets a half-second clip named after it.
            soundManager.clips[(int)type] = type == SoundType.None ? null : new AudioClip { name = type.ToString(), length = 0.5f };
        }
        soundManager.mainTheme = new AudioClip { name = "MainTheme", length = 60 };
        soundManager.gameplayTheme = new AudioClip { name = "GameplayTheme", length = 60 };

        // The shadow (z -10) and popup (z -8) sit at different depths, and the popup's panel sits
        // one unit further at local z -1. The shadow sprite starts fully transparent.
        GameObject shadow = Make("ShadowManager", null, 0, 0, -10);
        Sprite(shadow, "Shadow", new Color(0, 0, 0, 0));
        FullScreen(shadow);
        shadow.AddComponent<ShadowManager>();

        GameObject popUp = Make("PopUpWindow", null, 0, 0, -8);
        FullScreen(popUp);
        PopUpWindow window = popUp.AddComponent<PopUpWindow>();
        window.shadow = Sprite(Make("Shadow", popUp.transform, 0, 0), "PopUpShadow", new Color(0, 0, 0, 0));
        window.panel = Make("Panel", popUp.transform, 0, 0, -1).transform;
        // Zero scale makes the panel and all its pages draw nothing until something scales it up.
        window.panel.localScale = new Vector3(0, 0, 1);
        // Pages go into the list in the order they are made. The Tip page is made second, which is
        // why the code below reaches it as pages[1].
        List<PageSet> pages = new List<PageSet>();

        Transform page = MakePage(pages, window.panel, PageType.BuyTip);
        MakeButton<Button>("BuyTipS", operationType.BuyTipS, page, 0, 1.5f);
        MakeButton<Button>("BuyTipM", operationType.BuyTipM, page, 0, 0.5f);
        MakeButton<Button>("BuyTipL", operationType.BuyTipL, page, 0, -0.5f);

        page = MakePage(pages, window.panel, PageType.Tip);
        window.tipCountText = Text(Make("TipText", page, 0, 2), "");
        Transform useTip = MakeButton<Button>("UseTip", operationType.UseTip, page, 0, 0.8f).transform;
        // Reordering the MakePage calls above would attach these two to a different page.
        pages[1].additionals = new[] { useTip, window.tipCountText.transform };
        // The video button is a VideoAdsButton carrying the Info operation, and its own text child
        // is stored as buttonText.
        VideoAdsButton video = MakeButton<VideoAdsButton>("WatchVideo", operationType.Info, page, 0, -0.2f);
        video.buttonText = Text(Make("Text", video.transform, 0, 0, -0.02f), "");
        MakeButton<Button>("BuyTip", operationType.BuyTip, page, 0, -1.2f);

        page = MakePage(pages, window.panel, PageType.UseTip);
        MakeButton<Button>("UseTipR", operationType.UseTipR, page, 0, 1.5f);
        MakeButton<Button>("UseTipG", operationType.UseTipG, page, 0, 0.5f);
        MakeButton<Button>("UseTipB", operationType.UseTipB, page, 0, -0.5f);

        page = MakePage(pages, window.panel, PageType.RateGame);
        MakeButton<Button>("Rate", operationType.Rate, page, 0, 0.5f);
        MakeButton<Button>("RateLater", operationType.RateLater, page, 0, -0.5f);

        page = MakePage(pages, window.panel, PageType.Info);
        window.infoText = Text(Make("InfoText", page, 0, 1), "");

        page = MakePage(pages, window.panel, PageType.RemoveAds);
        MakeButton<Button>("RemoveAds", operationType.RemoveAds, page, 0, 0.5f);

        page = MakePage(pages, window.panel, PageType.R3D);
        MakeButton<Button>("GoTo3D", operationType.GoTo3D, page, 0, 0.5f);
        // The array keeps creation order: BuyTip, Tip, UseTip, RateGame, Info, RemoveAds, R3D.
        window.pagePack = pages.ToArray();

        // AdsManager.Awake keeps only the first instance and destroys later copies, so rebuilding
        // Intro would not leave a second ad manager.
        Make("AdsManager", null, 0, 0).AddComponent<AdsManager>().ads3D = true;
        // AnalManager reaches analytics only through GoogleAnalyticsV4.instance, so this object
        // must exist before any event is logged.
        Make("GoogleAnalyticsV4", null, 0, 0).AddComponent<GoogleAnalyticsV4>();
    }

    // A page of the popup, hidden until it is asked for; all but the rate page can be closed.
    static Transform MakePage(List<PageSet> pages, Transform panel, PageType type)
    {
        // Page names come from the enum, for example "BuyTipPage".
        GameObject page = Make(type + "Page", panel, 0, 0);
        page.SetActive(false);
        if (type != PageType.RateGame)
        {
            MakeButton<Button>("ClosePopUp", operationType.ClosePopUp, page.transform, 0, -2.5f);
        }
        // Additionals start as an empty array rather than null; only the Tip page gets more.
        pages.Add(new PageSet { page = page, pageType = type, additionals = new Transform[0] });
        return page.transform;
    }

    static void FullScreen(GameObject go)
    {
        // The 20 by 20 box covers every button position used here, which stays within x ±2.2 and y
        // ±4.4. It starts disabled.
        BoxCollider2D blocker = go.AddComponent<BoxCollider2D>();
        blocker.size = new Vector2(20, 20);
        blocker.enabled = false;
    }

    static void BuildPrefabs()
    {
        // This guard means the prefabs are built and levels.txt is read once, however many scenes
        // are built afterwards.
        if (levelPrefs != null)
        {
            return;
        }
        soundPrefab = Make("Sound", null, 0, 0);
        soundPrefab.AddComponent<AudioSource>();
        backgroundPrefab = Make("Background", null, 0, 0);
        Sprite(backgroundPrefab, "Background", Color.white);
        dropPrefab = MakeDrop("Drop");
        dropAddPrefab = MakeDrop("DropAdd");

        GameObject prefs = Make("LevelPrefs", null, 0, 0);
        levelPrefs = prefs.AddComponent<LevelPrefs>();
        levelPrefs.worldsStarsNeeded = new List<int> { 0, 12, 30, 50 };
        levelPrefs.properties = new List<PictureProperty>();
        // levels.txt is read from the application's base directory. Empty lines and lines starting
        // with "#" are skipped, and every other line becomes one level.
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "levels.txt")))
        {
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                levelPrefs.properties.Add(MakeLevel(line.Split(';')));
            }
        }

        GameObject level = Make("Level", null, 0, 0);
        LevelButton button = level.AddComponent<LevelButton>();
        // The level button's spriteOff is its "LevelOpen" art, while spriteOn is a separate
        // "LevelLocked" sprite.
        button.buttonType = buttonTypes.Picture;
        button.soundTypeOn = SoundType.SelectLevel;
        button.srToChange = Sprite(level, "LevelOpen", Color.white);
        button.spriteOff = button.srToChange.sprite;
        button.spriteOn = Art("LevelLocked");
        level.AddComponent<CircleCollider2D>().radius = 0.5f;
        // Four star sprites, indexed 0 to 3.
        button.starsSprites = new[] { Art("Stars0"), Art("Stars1"), Art("Stars2"), Art("Stars3") };
        button.starsPic = Sprite(Make("Stars", level.transform, 0, -0.35f, -0.01f), "Stars0", Color.white);
        button.levelNumText = Text(Make("Number", level.transform, 0, 0.1f, -0.01f), "");
        button.prefs = levelPrefs;
        levelButtonPrefab = level;

        // Level prefabs are registered separately, one by one in MakeLevel.
        foreach (GameObject prefab in new[] { soundPrefab, backgroundPrefab, dropPrefab, dropAddPrefab, prefs, level })
        {
            Engine.Prefab(prefab);
        }
    }

    // A level from its line of the data file: name, star thresholds, part colours in tenths.
    static PictureProperty MakeLevel(string[] fields)
    {
        // Example: "Apple;50,70,90;10 0 0|0 10 0" gives percents [50, 70, 90] and two parts. A
        // line with fewer than three fields, or a non-number, throws here and stops the build.
        GameObject level = Make(fields[0], null, 0, 0);
        PictureProperty picture = level.AddComponent<PictureProperty>();
        picture.levelName = fields[0];
        picture.percents = Array.ConvertAll(fields[1].Split(','), int.Parse);
        string[] parts = fields[2].Split('|');
        picture.pictures = new SpriteRenderer[parts.Length];
        // The parts share a picture 2.4 units wide. With two parts, width is 1.2 and the x
        // positions work out to (0 - 0.5) × 1.2 = -0.6 and (1 - 0.5) × 1.2 = 0.6.
        float width = 2.4f / parts.Length;
        for (int i = 0; i < parts.Length; i++)
        {
            GameObject part = Make("Part" + (i + 1), level.transform, (i - (parts.Length - 1) / 2f) * width, 0);
            part.tag = "pic";
            // Each part needs at least three numbers, and a doubled space gives an empty field
            // that int.Parse rejects.
            int[] tenths = Array.ConvertAll(parts[i].Split(' '), int.Parse);
            // Tenths map to 0 to 1, so "10 0 0" is pure red. Sprites are named after the level and
            // part number, for example "Apple1".
            picture.pictures[i] = Sprite(part, fields[0] + (i + 1), new Color(tenths[0] / 10f, tenths[1] / 10f, tenths[2] / 10f));
            // The collider is exactly one part wide, so the parts tile the picture without
            // overlapping.
            part.AddComponent<BoxCollider2D>().size = new Vector2(width, 2);
        }
        Engine.Prefab(level);
        return picture;
    }

    static GameObject MakeDrop(string name)
    {
        GameObject drop = Make(name, null, 0, 0);
        // Both drop prefabs use the same "Drop" art and differ only by name.
        Sprite(drop, "Drop", Color.white);
        drop.AddComponent<TrailRenderer>();
        drop.AddComponent<Rigidbody2D>();
        drop.AddComponent<CircleCollider2D>().radius = 0.1f;
        drop.AddComponent<Drop>();
        return drop;
    }

    #endregion

    #region Parts

    static Transform MakeCounter(string name, float x, Color color)
    {
        // The counter hangs 1.8 below its place object at (x, -3.3). The place is what fixes the
        // counter's x, and the counter, not the place, is returned.
        GameObject counter = Make(name, Make(name + "Place", null, x, -3.3f).transform, 0, -1.8f, -0.1f);
        Sprite(counter, "Counter", Color.white);
        // The coloured bar sits just in front of the white counter sprite.
        Sprite(Make("Bar", counter.transform, 0, 0, -0.01f), "Bar", color);
        return counter.transform;
    }

    // A settings switch: children 0 and 1 are the labels, the "On" marker stands beside it.
    static void MakeSwitch(string name, operationType operation, Transform panel, float y)
    {
        GameObject marker = Make(name + "On", panel, 0.7f, y);
        Sprite(marker, "On", Color.white);
        // Passing the name as label makes MakeButton add Label and LabelShadow before Icon, which
        // is what puts the labels at children 0 and 1. The marker is a sibling at x 0.7, not a
        // child.
        MakeButton<Button>(name, operation, panel, 0, y, false, name).additionals = new[] { marker };
    }

    static Result MakeResult(MainController controller)
    {
        GameObject obj = Make("Result", null, 0, 1.2f, -2);
        Transform t = obj.transform;
        Result result = obj.AddComponent<Result>();
        Color grey = new Color(0.3f, 0.3f, 0.3f);
        // The seven circle pieces share one spot, stepped toward the camera by 0.001 each.
        result.c_back_half = Sprite(Make("BackHalf", t, 0, 0), "HalfCircle", grey);
        result.c_back_half2 = Sprite(Make("BackHalf2", t, 0, 0, -0.001f), "HalfCircle", grey);
        result.c_full = Sprite(Make("Full", t, 0, 0, -0.002f), "Circle", grey);
        result.c_half = Sprite(Make("Half", t, 0, 0, -0.003f), "HalfCircle", grey);
        result.c_half2 = Sprite(Make("Half2", t, 0, 0, -0.004f), "HalfCircle", grey);
        result.c_half_help = Sprite(Make("HalfHelp", t, 0, 0, -0.005f), "HalfCircle", grey);
        result.start_shadow = Sprite(Make("StartShadow", t, 0, 0, -0.006f), "StartShadow", grey);
        // Of these pieces only BackHalf stays enabled.
        foreach (SpriteRenderer piece in new[] { result.c_back_half2, result.c_full, result.c_half, result.c_half2, result.c_half_help, result.start_shadow })
        {
            piece.enabled = false;
        }
        result.marks = new Transform[3];
        result.stars = new Transform[3];
        result.starsPlaces = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            result.marks[i] = Sprite(Make("Mark" + (i + 1), t, 0, 0, -0.01f), "Mark", Color.white).transform;
            result.stars[i] = Sprite(Make("Star" + (i + 1), t, 0, 0, -1.2f), "Star", Color.white).transform;
            // Stars start at zero scale; their places above (x -0.6, 0, 0.6 at y 1.4) are white
            // but fully transparent.
            result.stars[i].localScale = Vector3.zero;
            result.starsPlaces[i] = Sprite(Make("StarPlace" + (i + 1), t, -0.6f + 0.6f * i, 1.4f, -1.1f), "StarPlace", new Color(1, 1, 1, 0));
        }
        result.colorBr = new Color(0.8f, 0.5f, 0.2f);
        result.colorSl = new Color(0.75f, 0.75f, 0.75f);
        result.colorGl = new Color(1, 0.84f, 0);
        result.colorSimple = new Color(0.5f, 0.5f, 0.5f);
        result.percentsText = Text(Make("Percents", t, 0, 0, -1.3f), "");
        result.bulb = Make("Bulb", t, 0, -1, -1.3f);
        Sprite(result.bulb, "Bulb", Color.white);
        // The bulb also starts at zero scale.
        result.bulb.transform.localScale = Vector3.zero;
        result.bulbDir = Make("BulbDir", t, 1.15f, 4.35f).transform;
        result.controller = controller;
        result.withTween = true;
        return result;
    }

    static void MakeTutorial(Button ok, Button resetColor, Button map, Button tip)
    {
        GameObject obj = Make("Tutorial", null, 0, 0, -3);
        Tutorial tutorial = obj.AddComponent<Tutorial>();
        tutorial.text1 = Text(Make("Text1", obj.transform, 0, 3.2f), "");
        tutorial.text2 = Text(Make("Text2", obj.transform, 0, -0.3f), "");
        tutorial.buttons = new[] { ok, resetColor, map, tip };
        // Each lesson is three steps, each pairing a text with the flag that turns it off.
        tutorial.tutProps = new[]
        {
            MakeLesson(TutorialType.Main,
                "Tap Start to begin", TutorialFlagType.PushedStart,
                "Tap a plus to add its colour", TutorialFlagType.PushedPlus,
                "Match the picture, then tap Ok", TutorialFlagType.PushedAccept),
            MakeLesson(TutorialType.TwoColors,
                "Tap Start to begin", TutorialFlagType.PushedStart,
                "This picture has two parts:\ntap Change to pick the other", TutorialFlagType.PushedChangePart,
                "Colour both parts, then tap Ok", TutorialFlagType.PushedAccept),
        };
    }

    static TutorialProp MakeLesson(TutorialType type, params object[] steps)
    {
        // Steps alternate text and flag, so six arguments give three texts. An odd last argument
        // is dropped by the integer division, and a misplaced type throws InvalidCastException.
        TutorialText[] texts = new TutorialText[steps.Length / 2];
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i] = new TutorialText { text = (string)steps[2 * i], flagToOff = (TutorialFlagType)steps[2 * i + 1] };
        }
        return new TutorialProp { tutType = type, texts = texts };
    }

    // A button as the scenes hold them: its sprite, an "Icon" child, a collider and the script.
    static T MakeButton<T>(string name, operationType operation, Transform parent, float x, float y, bool hidden = false, string label = null, bool round = false) where T : Button, new()
    {
        GameObject go = Make(name, parent, x, y);
        SpriteRenderer back = Sprite(go, "ButtonOff", Color.white);
        if (label != null)
        {
            // Labels are made before the icon, so when present they are the first two children.
            Text(Make("Label", go.transform, 0, 0.1f, -0.02f), label);
            Text(Make("LabelShadow", go.transform, 0.02f, 0.08f, -0.01f), label);
        }
        // Icon art is named after the button, for example "PlayIcon".
        SpriteRenderer icon = Sprite(Make("Icon", go.transform, 0, 0, -0.01f), name + "Icon", Color.white);
        // Round buttons get a circle of radius 0.45; all others get a 1 by 0.6 box.
        if (round)
        {
            go.AddComponent<CircleCollider2D>().radius = 0.45f;
        }
        else
        {
            go.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.6f);
        }
        // The script is added last, after its sprites and collider exist, and then filled in.
        T button = go.AddComponent<T>();
        button.operation = operation;
        button.buttonType = buttonTypes.usual;
        button.hideOnStart = hidden;
        button.soundTypeOn = SoundType.SimpleClickOn;
        button.srToChange = back;
        button.icon = icon;
        // spriteOff is the sprite already on the button, while spriteOn is a separate "ButtonOn"
        // sprite.
        button.spriteOff = back.sprite;
        button.spriteOn = Art("ButtonOn");
        button.iconDown = 0.05f;
        return button;
    }

    static GameObject Make(string name, Transform parent, float x, float y, float z = 0)
    {
        GameObject go = new GameObject(name);
        // With a null parent the object is a root, so its local position is also its position in
        // the scene.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static SpriteRenderer Sprite(GameObject go, string art, Color color)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Art(art);
        sr.color = color;
        return sr;
    }

    static TextMesh Text(GameObject go, string text)
    {
        TextMesh mesh = go.AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    static Sprite Art(string name)
    {
        // Each call makes a new Sprite, so two calls with the same name never return the same
        // object.
        return new Sprite { name = name };
    }

    #endregion
}
