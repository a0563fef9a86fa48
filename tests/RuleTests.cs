/*
 * Tests game rules through the Play helpers, reading MainController and SaveManager state. Each
 * test reboots the engine; tests run one at a time because they share the console, the prefs file
 * and the engine.
 */
using System;
using UnityEngine;
using Xunit;

public class RuleTests
{
    // Job 31: seconds since 1970-01-01 08:00 UTC.
    [Fact]
    public void TimestampCountsFromEightOClock()
    {
        int expected = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds - 8 * 3600;
        // The two-second margin allows for the clock ticking between the two reads.
        Assert.InRange(Helper.GetCurrentTimestamp(), expected - 2, expected + 2);
    }

    // Job 31: the next level is available when its world is open, as on the map: world 2 opens
    // at 12 stars, world 4 at 50.
    [Fact]
    public void NextLevelNeedsItsWorldOpen()
    {
        // Levels 17 to 26 at three stars total 30, below the 50 the comment gives for world 4.
        Play.Level(27, Play.Stars(17, 26));
        Assert.False(MainController.Instance.IsNextLevelAvailable());
        PlayerPrefs.SetInt("Stars1", 1);
        Assert.False(MainController.Instance.IsNextLevelAvailable());

        // Three levels at three stars plus two stars make 11, one short of 12; one more star on
        // level 4 opens world 2.
        Play.Level(9, Play.Stars(1, 3, "Stars8", 2));
        Assert.False(MainController.Instance.IsNextLevelAvailable());
        PlayerPrefs.SetInt("Stars4", 1);
        Assert.True(MainController.Instance.IsNextLevelAvailable());
    }

    [Fact]
    public void SaveProgressKeepsOnlyImprovements()
    {
        Play.Boot("ChLevel", 4);
        // Without a level argument, progress goes to ChLevel, level 4: the lower star count keeps
        // 2 stars, while the higher percents replace 70 with 90.
        SaveManager.SaveProgress(2, 70);
        SaveManager.SaveProgress(1, 90);
        SaveManager.SaveProgress(3, 50, 5);
        Assert.Equal(2, SaveManager.GetStars(4));
        Assert.Equal(90, SaveManager.GetPercents(4));
        Assert.Equal(3, SaveManager.GetStars(5));
        Assert.Equal(140, SaveManager.score);
    }

    [Fact]
    public void FirstFlagsAreTrueOnce()
    {
        Play.Boot();
        // Each read clears its flag, so a second read is false.
        Assert.True(SaveManager.isFirstOnMap);
        Assert.False(SaveManager.isFirstOnMap);
        Assert.True(SaveManager.isFirstOpen);
        Assert.False(SaveManager.isFirstOpen);
    }
}
