/*
 * Drives the Gameplay scene through Play and Engine. Most tests open a level with saved prefs
 * passed as name and value pairs, such as "Stars2", 1, then tap objects by name, press keys and
 * advance time with Engine.Run. They then check colours, transforms, colliders, texts and
 * SaveManager values. The output captured from the start is searched for lines the game prints,
 * such as played sounds, shown ads and scene loads. As the tests use them, Keypad1 to Keypad3 add
 * a red, green or blue drop like the Add buttons, KeypadEnter starts or confirms a level,
 * KeypadPlus changes the part and R restarts.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 14-30 of ../shared/jobs.md, played in the Gameplay scene.
public class GameplayJobTests
{
    /// <summary>
    /// Gives the sprite of part i of the current picture. Part 0 is the part that drops go into
    /// when a level starts, and Job15 relies on that.
    /// </summary>
    static SpriteRenderer Part(int i)
    {
        return MainController.Instance.paintedPicture.pictures[i];
    }

    [Fact]
    public void Job14AddColourDropsIntoItsChannel()
    {
        var output = Play.Started(3, "Stars2", 1);
        Engine.Tap("AddR");
        // Keypad1 adds a second red drop, so red is 0.2. AddG and then Keypad3 give green and blue
        // 0.1 each, at 0.1 per drop.
        Engine.Key(KeyCode.Keypad1);
        Play.Taps("AddG");
        Engine.Key(KeyCode.Keypad3);
        Assert.Equal(new Color(0.2f, 0.1f, 0.1f), Part(0).color);
        Assert.NotNull(GameObject.Find("DropAdd(Clone)"));
        Assert.Contains("play Drop\n", output.ToString().Replace("\r", ""));
        // Among the four drops, both a plain "play Drop" line and one at pitch 1.07 are expected.
        // The \r is stripped so that the newline check also holds on Windows output.
        Assert.Contains("play Drop pitch 1.07", output.ToString());
        Engine.Run(1.2f);
        // Once the drops land, the red counter's bar sits at 1.45 per unit of colour, so 0.2 red
        // puts it at 0.29.
        Assert.Equal(0.2f * 1.45f, GameObject.Find("CounterR").transform.GetChild(0).localPosition.x, 3);
        // Nine more reds take red from 0.2 to 1.1. The range allows for float drift across the
        // summed tenths.
        for (int i = 0; i < 9; i++)
        {
            Engine.Key(KeyCode.Keypad1);
        }
        Assert.InRange(Part(0).color.r, 0.99f, 1.11f);
        // The output length is taken first so that the next check sees only what the extra press
        // prints.
        int before = output.ToString().Length;
        Engine.Key(KeyCode.Keypad1);
        // With red already past 1, the press is expected to print nothing but the Empty sound.
        Assert.Equal("play Empty", output.ToString().Substring(before).Trim());
    }

    [Fact]
    public void Job15ChangePartMovesToTheNextPartAndBlinks()
    {
        Play.Started(2, "Stars1", 1);
        Engine.Tap("ChangePart");
        // At 0.15 s into the blink, part 1 is expected lit, with red above 0.5, showing that it is
        // now the selected part.
        Engine.Run(0.15f);
        Assert.True(Part(1).color.r > 0.5f);
        Engine.Tap("AddR");
        // This tap is expected to add nothing: after 1.2 s part 1 is black again and the red
        // counter is at 0.
        Engine.Run(1.2f);
        Assert.Equal(Color.black, Part(1).color);
        Assert.Equal(0, GameObject.Find("CounterR").transform.GetChild(0).localPosition.x, 3);
        // Keypad1 now puts one drop of 0.1 into part 1 and leaves part 0 black.
        Engine.Key(KeyCode.Keypad1);
        Assert.Equal(Color.black, Part(0).color);
        Assert.Equal(0.1f, Part(1).color.r, 3);
        // KeypadPlus switches back, so the next drop goes to part 0.
        Engine.Key(KeyCode.KeypadPlus);
        Engine.Run(1);
        Engine.Key(KeyCode.Keypad1);
        Assert.Equal(0.1f, Part(0).color.r, 3);

        // On level 1 the same tap is expected to leave part 0 black, with no blink.
        Play.Started(1);
        Engine.Tap("ChangePart");
        Engine.Run(0.15f);
        Assert.Equal(Color.black, Part(0).color);
    }

    [Fact]
    public void Job16ResetColourBlacksTheCurrentPart()
    {
        Play.Started(3, "Stars2", 1);
        Play.Taps("AddR", "AddB", "ResetColor");
        Assert.Equal(Color.black, Part(0).color);
        // A reset spawns a plain Drop, as starting a level does, rather than a DropAdd.
        Assert.NotNull(GameObject.Find("Drop(Clone)"));
        // After the reset, ResetColor takes no taps, just as at the start of a level in Job13.
        Assert.False(Play.Get<BoxCollider2D>("ResetColor").enabled);
    }

    // UseHint sets the channel to the target; ResetColor keeps the hinted channel.
    [Fact]
    public void HintedChannelsSurviveReset()
    {
        Play.Started(3, "Stars2", 1, "TipsCount", 1);
        // Two reds give 0.2 red, and the green hint sets green to its target of 0.6. The reset
        // then clears red but keeps green, leaving (0, 0.6, 0).
        Play.Taps("AddR", "AddR", "Tip", "UseTip", "UseTipG", "ResetColor");
        Assert.Equal(new Color(0, 0.6f, 0), Part(0).color);
        // The hinted channel's button shows IconDone and stops taking taps, while the other
        // channels stay live.
        Assert.Equal("IconDone", GameObject.Find("AddG").transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(Play.Get<CircleCollider2D>("AddG").enabled);
        Assert.True(Play.Get<CircleCollider2D>("AddR").enabled);
    }

    [Fact]
    public void Job17ConfirmScoresSavesAndShowsTheResult()
    {
        Play.Started(1);
        Play.Taps("AddR", "AddR", "AddR", "Ok");
        Engine.Run(10);
        // Three reds give 0.3 red against the 0.4 red target shown under TruePlace. This is
        // expected to score 77% and light two stars.
        Assert.Equal("77%", Play.Get<TextMesh>("Percents").text);
        Assert.Equal(1, GameObject.Find("Star2").transform.localScale.x, 2);
        Assert.Equal(0, GameObject.Find("Star3").transform.localScale.x);
        Assert.Equal(new Color(0.4f, 0, 0), GameObject.Find("TruePlace").transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal(2, SaveManager.GetStars(1));
        Assert.Equal(77, SaveManager.GetPercents(1));
        Assert.Equal(2, SaveManager.gamesCount);
        Assert.Equal(2, SaveManager.winCount);
        // On a win NextLevel is live and Restart is not; the next test expects the reverse for a
        // score of 0.
        Assert.True(Play.Get<BoxCollider2D>("NextLevel").enabled);
        Assert.False(Play.Get<BoxCollider2D>("Restart").enabled);

        // A score exactly on the first threshold shows its star.
        Play.Started(7, "Stars6", 1);
        // Six reds give 0.6 red and score exactly 40% on level 7.
        Play.Taps("AddR", "AddR", "AddR", "AddR", "AddR", "AddR", "Ok");
        Engine.Run(12);
        Assert.Equal("40%", Play.Get<TextMesh>("Percents").text);
        Assert.Equal(1, SaveManager.GetStars(7));
        Assert.Equal(1, GameObject.Find("Star1").transform.localScale.x, 2);
    }

    // The black start scores 0 and an all-black target ("cat") scores 100, whose hint comes once.
    [Fact]
    public void ConfirmationRescalesFromTheBlackStart()
    {
        Play.Started(3, "Stars2", 1);
        // Here Enter confirms the untouched black picture, which scores 0 stars.
        Engine.Key(KeyCode.KeypadEnter);
        Engine.Run(6);
        Assert.Equal(0, SaveManager.GetStars(3));
        Assert.True(Play.Get<BoxCollider2D>("Restart").enabled);
        Assert.False(Play.Get<BoxCollider2D>("NextLevel").enabled);

        Play.Started(9, "Stars8", 1);
        Engine.Key(KeyCode.KeypadEnter);
        Engine.Run(12);
        Assert.Equal("100%", Play.Get<TextMesh>("Percents").text);
        // A black target matched by the black start gives 100% and three stars, and one hint is
        // awarded.
        Assert.Equal(3, SaveManager.GetStars(9));
        Assert.Equal(1, SaveManager.hintsCount);
        Assert.Equal("1", Play.Get<TextMesh>("HintsCount").text);
        // R restarts the level. The first Enter starts it again and the second confirms, yet the
        // hint count stays at 1.
        Engine.Key(KeyCode.R);
        Engine.Run(0.5f);
        Engine.Key(KeyCode.KeypadEnter);
        Engine.Run(2.5f);
        Engine.Key(KeyCode.KeypadEnter);
        Engine.Run(10);
        Assert.Equal(1, SaveManager.hintsCount);
    }

    [Fact]
    public void Job18NextLevelLoadsTheNextPicture()
    {
        Play.Won(1);
        Engine.Tap("NextLevel");
        Engine.Run(1);
        Assert.Equal(2, SaveManager.currentLevel);
        Assert.Equal("cherry", MainController.Instance.paintedPicture.levelName);
    }

    // After the ninth level the map; after the last, the map's next page; a saved level past the
    // last goes to page 5.
    [Fact]
    public void NextLevelBranches()
    {
        Play.Won(9, "Stars8", 1);
        Engine.Tap("NextLevel");
        Engine.Run(1);
        // Scene 2 is the map, and the current level stays at 9 instead of moving on.
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(9, SaveManager.currentLevel);

        Play.Won(36, Play.Stars(19, 35, "LastOpenedPage", 4));
        Engine.Tap("NextLevel");
        Engine.Run(1);
        Assert.Equal(2, Application.loadedLevel);
        // Winning level 36 with page 4 last opened moves the map on to page 5.
        Assert.Equal(5, SaveManager.currentPage);

        Play.Won(1);
        // ChLevel is written after the win and before the tap, so NextLevel reads a saved level of
        // 40, past the last one. The current level is expected to end at 36.
        PlayerPrefs.SetInt("ChLevel", 40);
        Engine.Tap("NextLevel");
        Engine.Run(1);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(36, SaveManager.currentLevel);
    }

    // The 3D offer every ninth game, the rate prompt every seventh win; the next press goes on.
    [Fact]
    public void BetweenLevelsPopups()
    {
        Play.Won(1, "Games", 8);
        Engine.Tap("NextLevel");
        // With 8 games saved, this tap opens the 3D offer instead of loading. NextLevel stays
        // enabled, so the press after closing the offer goes on.
        Assert.True(GameObject.Find("R3DPage").activeSelf);
        Assert.True(Play.Get<BoxCollider2D>("NextLevel").enabled);
        Play.Taps("ClosePopUp", "NextLevel");
        Engine.Run(1);
        Assert.Equal(2, SaveManager.currentLevel);

        Play.Won(1, "GamesWin", 6);
        Engine.Tap("NextLevel");
        Assert.True(GameObject.Find("RateGamePage").activeSelf);
        // RateLater closes the popup, and the panel's scale drops to 0.
        Engine.Tap("RateLater");
        Assert.Equal(0, GameObject.Find("Panel").transform.localScale.x);

        // With both prompts already answered, the same counts lead straight to level 2.
        Play.Won(1, "GamesWin", 6, "Rated", 1, "R3D", 1, "Games", 8);
        Engine.Tap("NextLevel");
        Engine.Run(1);
        Assert.Equal(2, SaveManager.currentLevel);
    }

    [Fact]
    public void Job19RestartReloadsAfterAnAd()
    {
        var output = Play.Started(3, "Stars2", 1);
        Engine.Key(KeyCode.KeypadEnter);
        Engine.Run(6);
        Engine.Tap("Restart");
        // The ad is shown on the tap itself, before the reload.
        Assert.Contains("ad shown", output.ToString());
        Engine.Run(1);
        // Splitting on the scene line counts its loads: one at the start and one for the restart.
        Assert.Equal(2, output.ToString().Split("scene 3 Gameplay").Length - 1);
        // StartLevel is back at full white, ready for a new start.
        Assert.Equal(Color.white, Play.Get<SpriteRenderer>("StartLevel").color);
    }

    [Fact]
    public void Job20BackToTheMap()
    {
        Play.Started(1);
        Engine.Tap("Map");
        Engine.Run(1);
        Assert.Equal(2, Application.loadedLevel);
        Engine.Tap("Level_1");
        Engine.Run(1);
        // From inside level 1, Escape is expected to return to the map, as the Map button does.
        Engine.Key(KeyCode.Escape);
        Engine.Run(1);
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void Job21ShareTheResult()
    {
        var output = Play.Won(1);
        Engine.Tap("Share");
        Assert.Contains("100% of matching colour of apple", MainController.Instance.shareWinString);
        // The printed share line is expected to hold the share text followed by a link.
        Assert.Contains("share: " + MainController.Instance.shareWinString + " https://", output.ToString());
    }

    [Fact]
    public void Job22HintsFromThePopup()
    {
        Play.Started(3, "Stars2", 1, "TipsCount", 1);
        Engine.Tap("Tip");
        Assert.Equal("You have 1 hints", Play.Get<TextMesh>("TipText").text);
        Play.Taps("UseTip", "UseTipB");
        // UseTipB sets blue to its target of 0.9 in one step and spends the only hint.
        Assert.Equal(0.9f, Part(0).color.b, 3);
        Assert.Equal(0, SaveManager.hintsCount);
        Assert.Equal(0, GameObject.Find("Panel").transform.localScale.x);
        Assert.False(Play.Get<CircleCollider2D>("AddB").enabled);
        Engine.Tap("Tip");
        Assert.StartsWith("There is no hints", Play.Get<TextMesh>("TipText").text);
        // With no hints left, the UseTip button is expected not to be found.
        Assert.Null(GameObject.Find("UseTip"));
    }

    [Fact]
    public void Job23HintForAVideo()
    {
        var output = Play.Started(3, "Stars2", 1);
        Play.Taps("Tip", "WatchVideo");
        Engine.Run(0.1f);
        Assert.Contains("ad shown", output.ToString());
        Assert.Equal(1, SaveManager.hintsCount);
        // The two-minute countdown has just begun, so the label may read 02:00 or 01:xx. The
        // pattern accepts either.
        Assert.Matches("Wait 0[12]:[0-5][0-9]...", Play.Get<TextMesh>("Text").text);
        Assert.False(Play.Get<BoxCollider2D>("WatchVideo").enabled);
    }

    // The wait runs two minutes of wall clock; without a loaded ad the button says so.
    [Fact]
    public void VideoButtonTimerAndNoAdLabel()
    {
        // A video watched 61 s ago leaves 59 s of the 120 s wait, or 58 s if a second ticks over
        // before the check.
        Play.Started(3, "Stars2", 1, "HintVideoLastTimestamp", Helper.GetCurrentTimestamp() - 61);
        Engine.Tap("Tip");
        Engine.Run(0.1f);
        Assert.Matches("Wait 00:5[89]...", Play.Get<TextMesh>("Text").text);

        // At 121 s ago the wait is over, so the button offers the video again and takes taps.
        Play.Started(3, "Stars2", 1, "HintVideoLastTimestamp", Helper.GetCurrentTimestamp() - 121);
        Engine.Tap("Tip");
        Engine.Run(0.1f);
        Assert.Equal("Watch video (+1)", Play.Get<TextMesh>("Text").text);
        Assert.True(Play.Get<BoxCollider2D>("WatchVideo").enabled);

        VideoAdsButton video = Play.Get<VideoAdsButton>("WatchVideo");
        // Clearing the private interstitial field through reflection leaves the button with no
        // loaded ad.
        typeof(VideoAdsButton).GetField("interstitial", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(video, null);
        Engine.Run(0.1f);
        Assert.Equal("No connection...", Play.Get<TextMesh>("Text").text);
        Assert.False(Play.Get<BoxCollider2D>("WatchVideo").enabled);
    }

    [Fact]
    public void Job24TutorialsStepOnTheFlags()
    {
        Play.Level(1);
        Assert.Equal("Tap Start to begin", Play.Get<TextMesh>("Text2").text);
        Engine.Tap("StartLevel");
        Engine.Run(1);
        Assert.Equal("Tap a plus to add its colour", Play.Get<TextMesh>("Text2").text);
        Assert.Equal(-3.4f, GameObject.Find("Map").transform.localPosition.x, 2);
        // Four reds move the tutorial to its next step within 0.5 s.
        Play.Taps("AddR", "AddR", "AddR", "AddR");
        Engine.Run(0.5f);
        Assert.Equal("Match the picture, then tap Ok", Play.Get<TextMesh>("Text2").text);
        Engine.Tap("Ok");
        Engine.Run(10);
        // Confirming finishes the Main tutorial, saves it as passed and removes the Tutorial
        // object.
        Assert.True(SaveManager.IsTutorialPassed(TutorialType.Main));
        Assert.Null(GameObject.Find("Tutorial"));

        // Level 2, with Main passed, runs the two-part tutorial. That tutorial keeps AddR at scale
        // 0 until ChangePart is tapped.
        Play.Level(2, "Main", 1, "Stars1", 1);
        Engine.Tap("StartLevel");
        Engine.Run(1);
        Assert.Equal("This picture has two parts:\ntap Change to pick the other", Play.Get<TextMesh>("Text2").text);
        Assert.Equal(0, GameObject.Find("AddR").transform.localScale.x);
        Engine.Tap("ChangePart");
        Engine.Run(1);
        Assert.Equal(1, GameObject.Find("AddR").transform.localScale.x, 2);
        Assert.Equal("Colour both parts, then tap Ok", Play.Get<TextMesh>("Text2").text);
    }

    [Fact]
    public void Job25DebugKeys()
    {
        var output = Play.Started(3, "Stars2", 1);
        // P is expected to fill the part with the fixed colour (0.3, 0.6, 0.9).
        Engine.Key(KeyCode.P);
        Assert.Equal(new Color(0.3f, 0.6f, 0.9f), Part(0).color);
        // R reloads the scene, which prints a second scene line. The colour is still kept, and
        // StartLevel is shown again.
        Engine.Key(KeyCode.R);
        Engine.Run(0.1f);
        Assert.Equal(2, output.ToString().Split("scene 3 Gameplay").Length - 1);
        Assert.Equal(new Color(0.3f, 0.6f, 0.9f), Part(0).color);
        Assert.True(GameObject.Find("StartLevel").activeSelf);
    }

    [Fact]
    public void Job26ClosePopUp()
    {
        Play.Started(3, "Stars2", 1);
        Engine.Tap("Tip");
        Assert.True(Play.Get<BoxCollider2D>("PopUpWindow").enabled);
        // While the popup is open, a tap on AddR is expected to reach nothing, so the part stays
        // black.
        Engine.Tap("AddR");
        Assert.Equal(Color.black, Part(0).color);
        Engine.Tap("ClosePopUp");
        Assert.Equal(0, GameObject.Find("Panel").transform.localScale.x);
        Assert.Equal(0, Play.Get<SpriteRenderer>("Shadow").color.a);
        Assert.False(Play.Get<BoxCollider2D>("PopUpWindow").enabled);
    }

    [Fact]
    public void Job27SoundAndMusic()
    {
        var output = Play.Started(3, "Stars2", 1);
        AudioSource music = Play.Get<AudioSource>("SoundManager");
        // On entering the level, the music is GameplayTheme at full volume, and the SimpleClickOn
        // sound is already in the output.
        Assert.Equal("GameplayTheme", music.clip.name);
        Assert.Equal(1, music.volume);
        Assert.Contains("play SimpleClickOn", output.ToString());
        Engine.Key(KeyCode.KeypadEnter);
        Engine.Run(1.5f);
        // By 1.5 s after confirming, the music has faded to 0.
        Assert.Equal(0, music.volume);
        Engine.Key(KeyCode.Escape);
        Engine.Run(2);
        // Escaping back to the map brings in MainTheme at full volume within 2 s.
        Assert.Equal("MainTheme", music.clip.name);
        Assert.Equal(1, music.volume);
    }

    [Fact]
    public void Job28SceneFadeBlocksInput()
    {
        var output = Play.Boot();
        // The No tap leaves the first screen. The Never tap that follows arrives during the fade,
        // and ShadowManager's collider takes it.
        Engine.Tap("No");
        Engine.Tap("Never");
        Assert.Contains("tap Never: ShadowManager took it", output.ToString());
        Assert.True(Play.Get<SpriteRenderer>("ShadowManager").color.a > 0);
        Engine.Run(0.4f);
        // After 0.4 s scene 1 is loaded, but the shadow still blocks taps. After 0.5 s more it has
        // faded out and lets taps through.
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Play.Get<BoxCollider2D>("ShadowManager").enabled);
        Engine.Run(0.5f);
        Assert.True(Play.Get<SpriteRenderer>("ShadowManager").color.a <= 0);
        Assert.False(Play.Get<BoxCollider2D>("ShadowManager").enabled);
    }

    [Fact]
    public void Job29DropsVanishOnThePictureOrBelow()
    {
        Play.Started(3, "Stars2", 1);
        // No drop exists before any press, and the DropAdd that AddR spawns is gone within 1.2 s.
        Assert.Null(GameObject.Find("Drop(Clone)"));
        Engine.Tap("AddR");
        Assert.NotNull(GameObject.Find("DropAdd(Clone)"));
        Engine.Run(1.2f);
        Assert.Null(GameObject.Find("DropAdd(Clone)"));
    }

    [Fact]
    public void Job30NoAdsOnceRemoved()
    {
        var output = Play.Started(3, "Stars2", 1, "AdsRemoved", 1);
        Engine.Key(KeyCode.KeypadEnter);
        Engine.Run(6);
        Engine.Tap("Restart");
        Engine.Run(1);
        // With AdsRemoved set, Restart goes straight to a reload of scene 3, and no ad line is
        // printed.
        Assert.Equal(3, Application.loadedLevel);
        Assert.DoesNotContain("ad shown", output.ToString());
    }
}
