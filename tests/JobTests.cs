/*
 * Plays through the first screen, main menu, map and level start. Each test boots or opens a level
 * through Play, with saved prefs passed as name and value pairs, then taps objects by name and
 * advances time with Engine.Run. The checks read the loaded scene index, PlayerPrefs and
 * SaveManager values, and component states. They also read the captured output, where analytics
 * events, opened links, sign-ins and score reports appear as lines. Engine.Look returns the scene
 * as text, one "path: sprite" or "path: \"text\"" entry per line, and Job09 and Job12 search it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of ../shared/jobs.md, driven as the console player drives the game.
public class JobTests
{
    [Fact]
    public void Job01LaunchStartsSessionAndLogsFirstHourOnce()
    {
        // A first boot with no prefs logs the session and the first-hour event, and stays on scene
        // 0.
        string printed = Play.Boot().ToString();
        Assert.Contains("analytics: session started", printed);
        Assert.Contains("First open hour", printed);
        Assert.Equal(0, Application.loadedLevel);

        // With FirstTimeSent and Never saved, the event is not logged again, and the game moves on
        // to scene 1 within 0.1 s.
        printed = Play.Boot("FirstTimeSent", 1, "Never", 1).ToString();
        Engine.Run(0.1f);
        Assert.DoesNotContain("First open hour", printed);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void Job02FirstScreenButtons()
    {
        var output = Play.Boot();
        // GoTo3D saves R3D and opens a market link.
        Engine.Tap("GoTo3D");
        Assert.Equal(1, PlayerPrefs.GetInt("R3D"));
        Assert.Contains("open market://details?id=", output.ToString());
        // Never saves its pref and leads to scene 1. Only this first button is logged, not the No
        // tap after it.
        Play.Taps("Never", "No");
        Engine.Run(1);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("Never"));
        Assert.Contains("analytics: FirstPushedButton / never", output.ToString());
        Assert.DoesNotContain("FirstPushedButton / no", output.ToString());
    }

    [Fact]
    public void Job03PlayOpensTheMap()
    {
        Play.Boot("Never", 1);
        Engine.Run(0.5f);
        Engine.Tap("Play");
        Assert.Equal("Levels", Application.loadedLevelName);
    }

    [Fact]
    public void Job09MapShowsLevelsStarsAndLocks()
    {
        Play.Boot("Never", 1, "FIRST_MAP", 1, "Stars1", 3, "Stars2", 1, "TipsCount", 2);
        Engine.Run(0.5f);
        Engine.Tap("Play");
        Engine.Run(0.5f);
        // Look lists the scene as "path: value" lines, where the value is a sprite name or a
        // quoted text.
        string shown = Engine.Look();
        Assert.Contains("Map/Level_36/Number: \"36\"", shown);
        Assert.Contains("Map/Level_1/Stars: Stars3", shown);
        Assert.Contains("Map/Level_2/Stars: Stars1", shown);
        Assert.Contains("Map/Level_3: LevelOpen", shown);
        Assert.Contains("Map/Level_4: LevelLocked", shown);
        // StarsCount sums the saved stars: 3 + 1 = 4. Level 3 shows as open after the starred
        // level 2, while level 4 is locked.
        Assert.Contains("StarsCount: \"4\"", shown);
        Assert.Contains("Hints: \"2\"", shown);
        Assert.Contains("World: \"World 1\"", shown);
        Vector3 first = GameObject.Find("Level_1").transform.position;
        // Buttons sit 1.5 apart, three to a row, so Level_4 starts the second row. Level_10 starts
        // the next page, 6 to the right.
        Assert.Equal(first.x + 1.5f, GameObject.Find("Level_2").transform.position.x, 3);
        Assert.Equal(first.y - 1.5f, GameObject.Find("Level_4").transform.position.y, 3);
        Assert.Equal(first.x + 6, GameObject.Find("Level_10").transform.position.x, 3);
        Engine.Tap("Level_4");
        Engine.Run(1);
        // Tapping the locked Level_4 leaves the map loaded.
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void Job10WorldPagesOpenWithStars()
    {
        Play.Boot("Never", 1, "FIRST_MAP", 1, "Stars1", 3);
        Engine.Run(0.5f);
        Engine.Tap("Play");
        Engine.Run(0.5f);
        Engine.Tap("NextWorld");
        // Three stars fall short of the 12 needed for World 2, so the page stays at 1 and InfoText
        // says why.
        Assert.Equal("Collect 12 stars\n to open\nWorld 2", Play.Get<TextMesh>("InfoText").text);
        Assert.Equal(1, SaveManager.currentPage);

        object[] prefs = Play.Stars(1, 17, "Never", 1, "FIRST_MAP", 1, "LastOpenedPage", 3);
        var output = Play.Boot(prefs);
        Engine.Run(0.5f);
        Engine.Tap("Play");
        Engine.Run(0.5f);
        Engine.Tap("NextWorld");
        Engine.Run(1.5f);
        // From page 3, NextWorld reaches page 4, and the map slides to -(4 - 1) × 6 = -18.
        Assert.Equal(4, SaveManager.currentPage);
        Assert.Equal("World 4", Play.Get<TextMesh>("World").text);
        Assert.Equal(-18, GameObject.Find("Map").transform.localPosition.x, 2);
        // NextWorld is gone on page 4. Once Stars36 is set, Prev, Next and Next reach page 5,
        // whose World text is empty, without any exception printed.
        Assert.Null(GameObject.Find("NextWorld"));
        PlayerPrefs.SetInt("Stars36", 1);
        Engine.Tap("PrevWorld");
        Engine.Tap("NextWorld");
        Engine.Tap("NextWorld");
        Engine.Run(1.5f);
        Assert.Equal(5, SaveManager.currentPage);
        Assert.Equal("", Play.Get<TextMesh>("World").text);
        Assert.DoesNotContain("exception", output.ToString());
    }

    [Fact]
    public void Job11FirstMapVisitOffersThe3DGame()
    {
        Play.Boot("Never", 1);
        Engine.Run(0.5f);
        Engine.Tap("Play");
        Engine.Run(0.5f);
        // The first map visit opens the 3D offer with its panel at full scale. After going back to
        // the menu and in again, the offer stays closed.
        Assert.True(GameObject.Find("R3DPage").activeInHierarchy);
        Assert.Equal(1, GameObject.Find("Panel").transform.localScale.x);
        Engine.Tap("ClosePopUp");
        Engine.Tap("Menu");
        Engine.Run(0.5f);
        Engine.Tap("Play");
        Engine.Run(0.5f);
        Assert.Equal(0, GameObject.Find("Panel").transform.localScale.x);
    }

    [Fact]
    public void Job12LevelButtonOpensItsPicture()
    {
        Play.Level(3, "Stars2", 1);
        Assert.Equal(3, Application.loadedLevel);
        // Level 3 is the sky picture, and Look shows its first part's sprite.
        Assert.Equal("sky", MainController.Instance.paintedPicture.levelName);
        Assert.Contains("MainController/sky(Clone)/Part1: sky1", Engine.Look());
    }

    [Fact]
    public void Job13StartLevelBlacksOutAndShowsControls()
    {
        Play.Level(3, "Stars2", 1, "Main", 1);
        // With Main passed, Enter starts the level: the picture goes black and a Drop falls.
        Engine.Key(KeyCode.KeypadEnter);
        Assert.Equal(Color.black, MainController.Instance.paintedPicture.pictures[0].color);
        Assert.NotNull(GameObject.Find("Drop(Clone)"));
        Engine.Run(2.5f);
        Assert.Equal(1, GameObject.Find("AddG").transform.localScale.x, 2);
        Assert.Equal(0, GameObject.Find("CounterG").transform.localPosition.y, 2);
        Assert.True(Play.Get<BoxCollider2D>("Ok").enabled);
        // ResetColor is drawn opaque but takes no taps while the picture is still black.
        Assert.True(Play.Get<SpriteRenderer>("ResetColor").color.a >= 1);
        Assert.False(Play.Get<BoxCollider2D>("ResetColor").enabled);

        Play.Level(1);
        Engine.Tap("StartLevel");
        Engine.Run(2.5f);
        // Without the Main tutorial passed, Ok stays disabled and the tutorial asks for a plus
        // first.
        Assert.False(Play.Get<BoxCollider2D>("Ok").enabled);
        Assert.Equal("Tap a plus to add its colour", Play.Get<TextMesh>("Text2").text);
    }
}

public class MenuJobTests
{
    [Fact]
    public void Job04SettingsSwitchMusicAndSound()
    {
        var output = Play.Boot("Never", 1, "FIRST_MAP", 1);
        Engine.Run(0.5f);
        Engine.Tap("Settings");
        Engine.Run(0.1f);
        // Each settings label reads the name, a newline, then the state.
        Assert.Equal("Music\non", GameObject.Find("Music").transform.GetChild(0).GetComponent<TextMesh>().text);
        Play.Taps("Music", "Sound");
        Assert.False(SaveManager.musicOn);
        Assert.False(SaveManager.soundOn);
        Assert.Null(GameObject.Find("MusicOn"));
        // With both switched off the music stops, and the next Settings tap prints no play line.
        Assert.False(Play.Get<AudioSource>("SoundManager").isPlaying);
        int before = output.ToString().Length;
        Engine.Tap("Settings");
        Assert.Null(GameObject.Find("SettingsPanel"));
        Assert.DoesNotContain("play", output.ToString().Substring(before));

        Play.Taps("Play", "Menu");
        Engine.Run(0.1f);
        Play.Taps("Settings", "Music");
        Engine.Run(0.1f);
        // After coming back through Play and Menu, sound still shows "off" at alpha 0.2. Switching
        // music on starts it again.
        Assert.Equal("Sound\noff", GameObject.Find("Sound").transform.GetChild(0).GetComponent<TextMesh>().text);
        Assert.Equal(0.2f, GameObject.Find("Sound").transform.GetChild(0).GetComponent<TextMesh>().color.a);
        Assert.True(Play.Get<AudioSource>("SoundManager").isPlaying);
        Assert.NotNull(GameObject.Find("MusicOn"));
    }

    [Fact]
    public void Job05RateOpensTheStoreOnce()
    {
        var output = Play.Boot();
        Play.Taps("GoTo3D", "No");
        Engine.Run(1);
        Engine.Tap("Rate");
        // Rate saves Rated and closes the panel.
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
        // The "open " lines collected here are the GoTo3D link and the Rate store link, which are
        // expected to differ.
        string[] opened = output.ToString().Split('\n').Where(line => line.StartsWith("open ")).ToArray();
        Assert.Equal(2, opened.Length);
        Assert.StartsWith("open market://details?id=", opened[1]);
        Assert.NotEqual(opened[0], opened[1]);
        Assert.Equal(0, GameObject.Find("Panel").transform.localScale.x);
    }

    [Fact]
    public void Job06LeaderboardReportsTheBestPercentsTotal()
    {
        var first = Play.Boot("Never", 1);
        Engine.Run(0.1f);
        // The first launch signs in to Play Games without any tap.
        Assert.Contains("Play Games: signed in", first.ToString());

        // With IsFirstZapusk saved, no sign-in happens at launch. Score shows the percents total,
        // 50 + 30 = 80.
        var output = Play.Boot("Never", 1, "FIRST_MAP", 1, "IsFirstZapusk", 1, "Percent1", 50, "Percent2", 30);
        Engine.Run(0.5f);
        Assert.Equal("80", Play.Get<TextMesh>("Score").text);
        Assert.DoesNotContain("Play Games", output.ToString());
        Engine.Tap("Leaderboard");
        Assert.Contains("Play Games: signed in", output.ToString());
        // The Leaderboard tap signs in on demand and shows the board with a best of 80.
        Assert.Contains("Play Games: leaderboard YOUR_LEADERBOARD_ID, best 80", output.ToString());
        Play.Taps("Play", "Menu");
        Engine.Run(0.1f);
        // By the time the menu is back, 80 has been reported twice.
        Assert.Equal(2, output.ToString().Split("score 80 reported to YOUR_LEADERBOARD_ID").Length - 1);
    }

    [Fact]
    public void Job07ExitEndsTheProgram()
    {
        Play.Boot("Never", 1);
        Engine.Run(0.5f);
        Engine.Tap("Exit");
        // Exit is expected to set Engine.quit, as Application.Quit does.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Job08RemoveAdsPageUntilAdsAreRemoved()
    {
        Play.Boot("Never", 1);
        Engine.Run(0.5f);
        Engine.Tap("RemoveAdsMenu");
        Assert.True(GameObject.Find("RemoveAdsPage").activeSelf);
        Engine.Tap("RemoveAds");
        Assert.Equal("Wait...", Play.Get<TextMesh>("InfoText").text);

        Play.Boot("Never", 1, "AdsRemoved", 1);
        Engine.Run(0.5f);
        // With AdsRemoved saved, the menu no longer has the RemoveAdsMenu button.
        Assert.Null(GameObject.Find("RemoveAdsMenu"));
    }
}
