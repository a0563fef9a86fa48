/*
 * Static wrapper over PlayerPrefs for level progress, settings, hints, per-level medals and
 * first-time flags. Per-level keys are built from the level number, so "Stars{0}" becomes "Stars3"
 * for level 3, and medal keys append currentLevel. Most setters call PlayerPrefs.Save right away.
 * Several getters return a default when their key is missing. The first-time flags write their key
 * on the first read, so reading them changes stored state.
 */
using UnityEngine;

public class SaveManager
{
    #region ConstFields

    private const string STARS_COUNT = "Stars{0}";
    private const string PERCENTS = "Percent{0}";
    private const string CURRENT_LEVEL = "ChLevel";
    private const string BUTTON_PUSHED = "ButtonPushed";
    private const string HINTS_COUNT = "TipsCount";
    private const string MEDAL = "MedalForLevel";
    private const string HINT_VIDEO_TIMESTAMP = "HintVideoLastTimestamp";
    private const string MUSIC_ON = "Music";
    private const string SOUND_ON = "Sound";
    private const string NOT_FIRST_ON_MAP = "FIRST_MAP";
    private const string CURRENT_PAGE = "LastOpenedPage";
    private const string FIRST_OPEN = "IsFirstZapusk";
    private const string GAMES_COUNT = "Games";
    private const string GAMES_WIN_COUNT = "GamesWin";

    #endregion

    #region Properties

    /// <summary>
    /// Sums stored stars over levels 0 to 99 only; levels never saved count as 0.
    /// </summary>
    public static int allStarsCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 100; i++)
            {
                count += GetStars(i);
            }
            return count;
        }
    }

    /// <summary>
    /// GetInt returns 0 for a level that has never been saved, and GetPercents does the same.
    /// </summary>
    public static int GetStars(int level)
    {
        return PlayerPrefs.GetInt(string.Format(STARS_COUNT, level));
    }

    public static int GetPercents(int level)
    {
        return PlayerPrefs.GetInt(string.Format(PERCENTS, level));
    }

    /// <summary>
    /// This reads 0 when unset; SaveProgress with its default level and the medal keys both depend
    /// on it.
    /// </summary>
    public static int currentLevel
    {
        get
        {
            return PlayerPrefs.GetInt(CURRENT_LEVEL);
        }
        set
        {
            PlayerPrefs.SetInt(CURRENT_LEVEL, value);
            PlayerPrefs.Save();
        }
    }

    public static bool musicOn
    {
        // The first read writes 1, so music defaults to on; soundOn follows the same rule.
        get
        {
            if(!PlayerPrefs.HasKey(MUSIC_ON))
            {
                PlayerPrefs.SetInt(MUSIC_ON, 1);
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetInt(MUSIC_ON) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(MUSIC_ON, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool soundOn
    {
        get
        {
            if (!PlayerPrefs.HasKey(SOUND_ON))
            {
                PlayerPrefs.SetInt(SOUND_ON, 1);
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetInt(SOUND_ON) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(SOUND_ON, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// -1 selects currentLevel. Stars and percent only ever go up, and each is kept as a separate
    /// best: a run with more stars but a lower percent updates only the stars.
    /// </summary>
    public static void SaveProgress(int stars, int percents, int levelNum = -1)
    {
        levelNum = levelNum == -1 ? currentLevel : levelNum;

        if (GetStars(levelNum) < stars)
        {
            PlayerPrefs.SetInt(string.Format(STARS_COUNT, levelNum), stars);
        }

        if (GetPercents(levelNum) < percents)
        {
            PlayerPrefs.SetInt(string.Format(PERCENTS, levelNum), percents);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only the presence of the key named after the enum value counts; the stored value is ignored.
    /// </summary>
    public static bool IsTutorialPassed(TutorialType type)
    {
        return PlayerPrefs.HasKey(type.ToString());
    }

    public static void SetTutorialPassed(TutorialType type)
    {
        PlayerPrefs.SetInt(type.ToString(), 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only the first button name ever pushed is stored and logged; unlike the other setters, no
    /// Save call follows here.
    /// </summary>
    public static void FirstButtonPushed(string buttonName)
    {
        if (!PlayerPrefs.HasKey(BUTTON_PUSHED))
        {
            AnalManager.LogEvent("FirstPushedButton", buttonName);
            PlayerPrefs.SetString(BUTTON_PUSHED, buttonName);
        }
    }

    #endregion

    public static int hintsCount
    {
        // This reads 0 until a value has been set.
        get { return PlayerPrefs.GetInt(HINTS_COUNT); }
        set 
        { 
            PlayerPrefs.SetInt(HINTS_COUNT, value);
            PlayerPrefs.Save();
        }
    }

    public static bool hasMedalForLevel
    {
        // The key is MEDAL plus the current level number, so level 4 checks "MedalForLevel4"; only
        // the key's presence counts.
        get
        {
            return PlayerPrefs.HasKey(MEDAL + currentLevel);
        }
    }

    public static void SetMedalForLevel()
    {
        PlayerPrefs.SetInt(MEDAL + currentLevel, 1);
        PlayerPrefs.Save();
    }

    public static int lastTimestamp
    {
        get
        {
            // -1 means no timestamp has been stored yet.
            if (PlayerPrefs.HasKey(HINT_VIDEO_TIMESTAMP))
            {
                return PlayerPrefs.GetInt(HINT_VIDEO_TIMESTAMP);
            }
            return -1;
        }
        set
        {
            PlayerPrefs.SetInt(HINT_VIDEO_TIMESTAMP, value);
            PlayerPrefs.Save();
        }
    }

    public static int currentPage
    {
        get
        {
            // This defaults to page 1 when nothing is stored.
            if(PlayerPrefs.HasKey(CURRENT_PAGE))
            {
                return PlayerPrefs.GetInt(CURRENT_PAGE);
            }
            return 1;
        }
        set
        {
            PlayerPrefs.SetInt(CURRENT_PAGE, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The score is the sum of the best percents over levels 0 to 99, so two levels at 80 and 100
    /// give 180.
    /// </summary>
    public static int score
    {
        get
        {
            int count = 0;
            for(int i = 0; i < 100; i++)
            {
                count += GetPercents(i);
            }
            return count;
        }
    }

    public static bool isFirstOnMap
    {
        // This returns true exactly once: the first read writes the key, so every later read, even
        // in the same session, returns false. isFirstOpen works the same way, so callers should
        // read it once and keep the result.
        get
        {
            if(!PlayerPrefs.HasKey(NOT_FIRST_ON_MAP))
            {
                PlayerPrefs.SetInt(NOT_FIRST_ON_MAP, 1);
                PlayerPrefs.Save();
                return true;
            }
            return false;
        }
    }
    public static bool isFirstOpen
    {
        get
        {
            if (!PlayerPrefs.HasKey(FIRST_OPEN))
            {
                PlayerPrefs.SetInt(FIRST_OPEN, 1);
                PlayerPrefs.Save();
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// gamesCount and winCount read 1, not 0, until they are set.
    /// </summary>
    public static int gamesCount
    {
        get
        {
            if(PlayerPrefs.HasKey(GAMES_COUNT))
                return PlayerPrefs.GetInt(GAMES_COUNT);
            return 1;
        }
        set 
        {
            PlayerPrefs.SetInt(GAMES_COUNT, value);
            PlayerPrefs.Save();
        }
    }

    public static int winCount
    {
        get
        {
            if (PlayerPrefs.HasKey(GAMES_WIN_COUNT))
                return PlayerPrefs.GetInt(GAMES_WIN_COUNT);
            return 1;
        }
        set
        {
            PlayerPrefs.SetInt(GAMES_WIN_COUNT, value);
            PlayerPrefs.Save();
        }
    }
}
