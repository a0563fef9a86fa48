/*
 * Builds the world map and pages between worlds. RefreshLevels lays out every level from
 * levelPrefs in groups of nine, with a background and a 3x3 grid per page and each page 6 units
 * right of the last. ChangePage checks the world's star threshold and slides this object left by 6
 * units per page to bring the chosen page into view. SaveManager.currentPage holds the shown page
 * and drives the world label and the next and previous buttons.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class Map : MonoBehaviour 
{
    public LevelPrefs levelPrefs;
    public GameObject levelPrefab;

    public TextMesh starsCountText;
    public TextMesh scoreText;
    public TextMesh worldText;
    public TextMesh hintsCount;

    public Vector3 startPos;
    public float delay;
    public float levelScale;
    public GameObject buttonNext;
    public GameObject buttonPrev;

    public GameObject bgPrefab;

    private List<GameObject> objs = new List<GameObject>();

	void Start () 
    {       
        // The R3D popup opens first only when SaveManager.isFirstOnMap and AdsManager's ads3D are
        // both set.
        if (SaveManager.isFirstOnMap && AdsManager.Instance.ads3D)
        {
            PopUpWindow.Instance.SetActivePage(PageType.R3D);
        }
        starsCountText.text = SaveManager.allStarsCount.ToString();
        RefreshLevels();

        UpdateHintsCount();
        ChangePage(SaveManager.currentPage, true);
        // Next shows on pages below 4, and on page 4 only when
        // GetStars(levelPrefs.properties.Count) is positive.
        buttonNext.SetActive((SaveManager.currentPage < 4 || (SaveManager.currentPage == 4 && SaveManager.GetStars(levelPrefs.properties.Count) > 0)));
        buttonPrev.SetActive((SaveManager.currentPage > 1));
    }

    /// <summary>
    /// Pages 1 and 5 skip the star check. Other pages need worldsStarsNeeded[toPage-1] stars; with
    /// thresholds [0, 10, 25], page 3 needs 25. When short, only an info popup shows and the page
    /// stays.
    /// </summary>
    public void ChangePage(int toPage, bool force)
    {
        if (toPage != 5 && toPage > 1 && SaveManager.allStarsCount < levelPrefs.worldsStarsNeeded[toPage-1])
        {
            int starsCount = levelPrefs.worldsStarsNeeded[toPage-1];
            PopUpWindow.Instance.SetActivePage(PageType.Info);
            PopUpWindow.Instance.SetInfo(string.Format("Collect {0} stars\n to open\nWorld {1}", starsCount, toPage));
            return;
        }

        SaveManager.currentPage = toPage;
       
        buttonNext.SetActive((SaveManager.currentPage < 4 || (SaveManager.currentPage == 4 && SaveManager.GetStars(levelPrefs.properties.Count) > 0)));
        buttonPrev.SetActive((SaveManager.currentPage >1));

        worldText.text = SaveManager.currentPage == 5 ? string.Empty : "World " + SaveManager.currentPage;

        // Page 3 moves this object to x = -12.
        TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(-6 * (SaveManager.currentPage - 1), 0, 0)).Ease(EaseType.EaseOutExpo);
        // force gives a quick 0.2 s slide instead of one second.
        HOTween.To(transform, force ? 0.2f : 1, parms);
    }

    void RefreshLevels()
    {
        for (int i = 0; i < levelPrefs.properties.Count; i++)
        {
            if (i % 9 == 0)
            { //создаем фоны
                // One background per group of nine, 6 units apart; level index 9 starts group 1 at
                // x = 6.
                GameObject bg = Instantiate(bgPrefab, new Vector3(6*(i/9), 0, 0), Quaternion.identity) as GameObject;
                bg.transform.parent = transform;
            }

            GameObject level = Instantiate(levelPrefab) as GameObject;
            level.transform.localPosition = GetPosForLevel(i);
            level.transform.parent = transform;
            level.name = "Level_" + (i+1);

            // Buttons receive one-based level numbers.
            level.GetComponent<LevelButton>().UpdateLevel(i + 1);
            level.transform.localScale = new Vector3(levelScale, levelScale, 1);
            objs.Add(level);
        }
    }

    /// <summary>
    /// For index 13: group 1 and place 4, so column 1 and row 1, giving startPos + (delay, -delay,
    /// 0) + (6, 0, 0).
    /// </summary>
    private Vector3 GetPosForLevel(int index)
    {
        int place = index%9;
        int x = place % 3;
        int y = place / 3;

        return startPos + new Vector3(x * delay, -y * delay, 0) + new Vector3((index / 9) * 6, 0, 0);
    }

    public void UpdateHintsCount()
    {
        hintsCount.text = SaveManager.hintsCount.ToString();
    }
}
