/*
 * Runs one colour-matching level. Awake clones the level's picture prefab into the scene as the
 * painted copy, and the prefab asset stays as the target. The player raises red, green or blue on
 * one part at a time. AddColor, UseHint, DoPerfect and ResetColor change the current part's colour
 * and then call UpdateCounters, which moves three counter markers to match it and refreshes the
 * hint buttons from hintColors. StartGame resizes hintColors to three flags per part, so hint
 * lookups for any part after the first depend on it having run. Confirm starts the scoring
 * coroutine, which compares painted and target colours, rescales the score against an all-black
 * start, saves stars and shows the result; isBlinking and allowUpdateCounters hold off input and
 * counter updates while animations play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class MainController : MonoBehaviour 
{
    /// <summary>
    /// Amount one drop adds to a channel. Channels run from 0 to 1, so about ten drops take a
    /// channel from black to full.
    /// </summary>
    public const float step = 0.1f;
    /// <summary>
    /// Local x of a counter marker when its channel is at 1. UpdateCounters places the marker at
    /// value * 1.45, so a value of 0.5 puts it at 0.725.
    /// </summary>
    private const float minCounterPos = 1.45f;
    private const float maxCounterPos = 0f;
    
    public bool pic1Active = true;

    public SpriteRenderer partPicture;
    public TextMesh hintsCount;
    public GameObject Picture;
    public GameObject dropPrefab;
    public GameObject dropPrefabAdd;
    public GameObject addPicturePrefab;
    /// <summary>
    /// Entries 0 to 2 are the red, green and blue controls, matching countersPlaces. UpdateCounters
    /// indexes both arrays by channel, so each needs at least three entries.
    /// </summary>
    public Transform[] plusButtons;
    public Transform[] countersPlaces;
    public Transform successButtons;
    public Transform failButtons;
    public Transform changePartButton;
    public Transform btnOk;
    public Transform btnResetColor;
    public Transform btnStartGame;
    public Transform truePlace;
    public Transform menuButton;
    public Transform hintButton;
    public Sprite iconDrop;
    public Sprite iconDone;

    public LevelPrefs levelPrefs;
    public Result resultObj;

    public float smallSize = 0.6f;

    private GameObject Picture2;
    private SpriteRenderer currentPic;
    private int deltaR;
    private int deltaG;
    private int deltaB;
    private int deltaRGB;
    /// <summary>
    /// Score of the last confirmation after Confirmation rescales it; shareWinString reads it.
    /// </summary>
    private int percentRGB;
    /// <summary>
    /// One-based level number, so levelPrefs.properties is indexed with currentLevel-1.
    /// </summary>
    private int currentLevel = 1;

    /// <summary>
    /// Shared by ShowResult and SetShowMenuButtons, each of which overwrites it before use.
    /// </summary>
    private TweenParms parms;
    [HideInInspector] public PictureProperty paintedPicture;
    [HideInInspector] public PictureProperty targetPicture;   

    /// <summary>
    /// One flag per part and channel at index 3*part+channel, set to 1 once a hint has revealed
    /// that channel. It holds a single part until StartGame replaces it with a zeroed array sized
    /// for every part.
    /// </summary>
    public int[] hintColors = new int[3];

    public static MainController Instance;

    public string shareWinString
    {
        get
        {
            return string.Format("I have {0}% of matching colour of {1} in \"Red tube\"!", percentRGB, paintedPicture.levelName);
        }
    }

    /// <summary>
    /// Sums stars over all levels and takes the highest world whose threshold is met. The next
    /// level is allowed only if its number fits within the open worlds at nine levels each; with
    /// two open worlds levels up to 18 fit, so from level 18 it returns false.
    /// </summary>
    public bool IsNextLevelAvailable()
    {
        int starsCount = 0;
        int openWorlds = 1;
        for (int i=0; i<levelPrefs.properties.Count; i++)
        {
            starsCount += SaveManager.GetStars(i);
        }
        for (int i=0; i<levelPrefs.worldsStarsNeeded.Count; i++)
        {
            // Counts worlds unlocked by stars as the map does: threshold i opens world i+1, e.g.
            // thresholds [0, 12, 30] with 30 stars gives world 3.
            if (starsCount >= levelPrefs.worldsStarsNeeded[i])
            {
                openWorlds = i + 1;
            }
        }
        return currentLevel+1 <= (openWorlds * 9);
    }

    void Awake ()
    {
        Instance = this;        
        // SaveManager.currentLevel is taken as one-based here, matching the currentLevel-1 index
        // below.
        currentLevel = SaveManager.currentLevel;

        // The painted copy is spawned at a fixed spot in front of the scene and is parented to
        // this controller below.
        GameObject obj = Instantiate(levelPrefs.properties[currentLevel-1].gameObject, new Vector3(0, 1.2f, -1), Quaternion.identity) as GameObject;

        paintedPicture = obj.GetComponent<PictureProperty>();

        // The prefab asset itself keeps the target colours, while paintedPicture is the scene copy
        // the player paints.
        targetPicture = levelPrefs.properties[currentLevel-1];
        // The first part starts selected; ChangePart cycles onward from here.
        currentPic = paintedPicture.pictures[0];
        paintedPicture.transform.parent = transform;
    }

	// Use this for initialization
	void Start () 
    {
        UpdateHintsCount();

        // The result panel stays hidden at zero scale until ShowResult grows it.
        resultObj.transform.localScale = Vector3.zero;

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.MusicVolumeSmooth(true);
        }

        // Plus buttons stay hidden until ShowChangeButtons(true) scales them up to one.
        foreach(Transform tr in plusButtons)
        {
            tr.transform.localScale = Vector3.zero;
        }

        Tutorial.Instance.StartTutorial();

        // Part switching stays off until StartGame enables it; Confirmation turns it off again.
        changePartButton.GetComponent<BoxCollider2D>().enabled = false;
	}
    
    /// <summary>
    /// Copies one channel of the current part's target colour into the painted part (0 red, 1
    /// green, 2 blue) and spends one hint. It then flags that channel, so UpdateCounters shows it
    /// as done and disables its button, and ResetColor keeps it.
    /// </summary>
    public void UseHint(int color)
    {
        SaveManager.hintsCount--;
        UpdateHintsCount();

        if (color == 0)
        {
            currentPic.color = new Color(targetPicture.pictures[GetPictureIndex()].color.r, currentPic.color.g, currentPic.color.b);
        }
        else if (color == 1)
        {
            currentPic.color = new Color(currentPic.color.r, targetPicture.pictures[GetPictureIndex()].color.g, currentPic.color.b);
        }
        else if (color == 2)
        {
            currentPic.color = new Color(currentPic.color.r, currentPic.color.g, targetPicture.pictures[GetPictureIndex()].color.b);
        }

        // For example, a hint for green on part 1 sets index 4.
        hintColors[3 * GetPictureIndex() + color] = 1;
        
        UpdateCounters(true);
    }

    /// <summary>
    /// With all set, copies each target part's colour into the painted part at the same index;
    /// otherwise only the current part changes. The counters refresh in both cases.
    /// </summary>
    public void DoPerfect(bool all=false)
    {
        if (all)
        {
            for (int i=0; i<paintedPicture.pictures.Length; i++)
            {
                paintedPicture.pictures[i].color = targetPicture.pictures[i].color;
            }
        }
        else
        {
            currentPic.color = targetPicture.pictures[GetPictureIndex()].color;
        }
        UpdateCounters(true);
    }

    public void UpdateHintsCount()
    {
        hintsCount.text = SaveManager.hintsCount.ToString();
    }

    /// <summary>
    /// Raises the chosen channel of the current part by step while it is below 1, drops a coloured
    /// trail from above the picture and plays a pitched drop sound.
    /// </summary>
    public void AddColor(ColorType ct)
    {
        // While the part blinks its colour is tweened and later restored, so a drop is not taken.
        if (isBlinking)
        {
            return;
        }

        float pitch;
        float multiplier = 1.5f;

        float newColorRed, newColorGreen, newColorBlue;
        newColorRed = ct == ColorType.Red && currentPic.color.r < 1 ? currentPic.color.r + step : currentPic.color.r;
        newColorGreen = ct == ColorType.Green && currentPic.color.g < 1 ? currentPic.color.g + step : currentPic.color.g;
        newColorBlue = ct == ColorType.Blue && currentPic.color.b < 1 ? currentPic.color.b + step : currentPic.color.b;

        // Pitch rises with the channel's value before the drop: 1 + value/1.5, so a red channel at
        // 0.6 plays at 1.4.
        pitch = (1 + (ct == ColorType.Red ? currentPic.color.r / multiplier : 0) + (ct == ColorType.Green ? currentPic.color.g / multiplier : 0) + (ct == ColorType.Blue ? currentPic.color.b / multiplier : 0));


        // A channel already at 1 leaves the colour unchanged, so only the empty sound plays and no
        // drop or counter update happens.
        if (currentPic.color == new Color(newColorRed, newColorGreen, newColorBlue))
        {
            SoundManager.Instance.PlaySound(SoundType.Empty);
            return;
        }
        currentPic.color = new Color(newColorRed, newColorGreen, newColorBlue);

        // The drop's x is -0.8 plus 0.8 times the colour's enum value, so drops for consecutive
        // enum values land 0.8 apart.
        GameObject drop = Instantiate(dropPrefabAdd, new Vector3(-0.8f + (int)ct * 0.8f, 6, -3), Quaternion.identity) as GameObject;
        drop.transform.GetComponent<TrailRenderer>().material.color = ct == ColorType.Red ? Color.red : ct == ColorType.Green ? Color.green : Color.blue;
        // Multiplying a Color scales all four components, so the trail's alpha also drops to 60%.
        drop.transform.GetComponent<TrailRenderer>().material.color = drop.transform.GetComponent<TrailRenderer>().material.color * 0.6f;


        SoundManager.Instance.PlaySound(SoundType.Drop, 1, pitch);

        UpdateCounters(true);
    }

    
    /// <summary>
    /// Moves each counter marker to its channel's value and syncs the hint buttons and the reset
    /// button. Without forceUpdate it returns unless counters are allowed and HOTween is tweening
    /// the current part; FixedUpdate calls it that way on every physics step.
    /// </summary>
    private void UpdateCounters(bool forceUpdate = false)
    {
        if (!allowUpdateCounters || !HOTween.IsTweening(currentPic))
        {
            if (!forceUpdate)
            {
                return;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            float count = (i == 0 ? currentPic.color.r : (i == 1 ? currentPic.color.g : currentPic.color.b));
            // The old tween is killed first so repeated calls don't stack tweens; each call
            // restarts a one-second move to the new position.
            HOTween.Kill(countersPlaces[i].transform.GetChild(0).transform);
            HOTween.To(countersPlaces[i].transform.GetChild(0).transform, 1, "localPosition", new Vector3(count * minCounterPos, 0, 0));

            // The flags are read at the current part's slot. Before StartGame resizes hintColors,
            // only part 0 fits.
            plusButtons[i].GetComponent<Button>().icon.sprite = hintColors[3 * GetPictureIndex() + i] == 1 ? iconDone : iconDrop;
            plusButtons[i].GetComponent<CircleCollider2D>().enabled = hintColors[3 * GetPictureIndex() + i] == 0;
        }

        // A black part has nothing to reset, so the reset button is turned off.
        if (currentPic.color == Color.black)
        {
            btnResetColor.GetComponent<Button>().Disable();
        }
        else
        {
            btnResetColor.GetComponent<Button>().Enable();
            
        }
    }

    /// <summary>
    /// While set, AddColor, ResetColor and ChangePart return early.
    /// </summary>
    private bool isBlinking;
    /// <summary>
    /// Stays false until ShowChangeButtons(true) has finished bringing the counters in; Blink also
    /// clears it while it runs.
    /// </summary>
    private bool allowUpdateCounters;
    /// <summary>
    /// Flashes the newly selected part. After a short wait it saves the colour, tweens to white
    /// over 0.2 s and then back over 0.4 s. Both flags stay set for the whole of about 0.61 s, so
    /// the blocked methods can't change the colour while it is white.
    /// </summary>
    IEnumerator Blink()
    {
        isBlinking = true;
        allowUpdateCounters = false;
        yield return new WaitForSeconds(0.01f);
        Color savedColor = currentPic.color;
        HOTween.To(currentPic, 0.2f, "color", Color.white);
        yield return new WaitForSeconds(0.2f);
        HOTween.To(currentPic, 0.4f, "color", savedColor);
        yield return new WaitForSeconds(0.4f);
        allowUpdateCounters = true;
        isBlinking = false;
    }

    /// <summary>
    /// Selects the next part in array order and wraps from the last to the first; with three parts,
    /// part 2 goes to 0. A one-part picture or a blink in progress leaves the selection as it is.
    /// </summary>
    public void ChangePart()
    {
        if (paintedPicture.pictures.Length < 2 || isBlinking)
        {
            return;
        }

        for (int i=0; i<paintedPicture.pictures.Length; i++)
        {
            if (currentPic == paintedPicture.pictures[i])
            {
                currentPic = i == paintedPicture.pictures.Length - 1 ? paintedPicture.pictures[0] : paintedPicture.pictures[i + 1];
                StartCoroutine(Blink());
                // The counters jump to the new part's colour at once, while Blink only changes how
                // the part looks.
                UpdateCounters(true);
                break;
            }
        }
    }

    /// <summary>
    /// Blackens every part without moving the counters and shows the colour controls unless the
    /// tutorial is on its TwoColors step. It also brings in the menu buttons after a delay and
    /// turns on part switching and hints.
    /// </summary>
    public void StartGame()
    {
        ResetColor(false, false);
        if (Tutorial.Instance.TutorialNow() != TutorialType.TwoColors)
        {
            StartCoroutine(ShowChangeButtons(true));
        }
        StartCoroutine(SetShowMenuButtons(true));
        changePartButton.GetComponent<BoxCollider2D>().enabled = true;
        hintButton.GetComponent<BoxCollider2D>().enabled = true;
        // Replaces any earlier hint flags with zeros, three per part.
        hintColors = new int[paintedPicture.pictures.Length * 3];
    }

    void FixedUpdate()
    {
        UpdateCounters();

    }
    void Update ()
    {
		if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShadowManager.Instance.GoToLevel(2);
        }   

        if (Input.GetKeyDown(KeyCode.R))
        {
            // Reloads the current scene, which restarts the level.
            Application.LoadLevel(Application.loadedLevel);
        }
 
        if (Input.GetKeyDown(KeyCode.P))
        {
            DoPerfect();
        }

        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            AddColor(ColorType.Red);
        }

        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            AddColor(ColorType.Green);
        }

        if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            AddColor(ColorType.Blue);
        }


        if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            ChangePart();
        }

        //если нажат энтер
        if (Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            //если кнопка РЕСТАРТ, то запускаем игру
            if (!hintButton.GetComponent<BoxCollider2D>().enabled)
            {
                // The hint button's collider is off before StartGame and again from 1.2 s after
                // Confirm, so Enter takes this branch in both of those phases.
                btnStartGame.GetComponent<Button>().Disappear();
                StartGame();
            }
            else //иначе - подтверждаем
            {
                Confirm();
                btnOk.GetComponent<Button>().Disappear();
            }
        }
	}

    /// <summary>
    /// Grows the result panel to 1.3 over one second with an overshoot ease, then passes it the
    /// score and the star thresholds.
    /// </summary>
    private void ShowResult(int perc)
    {
        parms = new TweenParms().Prop("localScale", new Vector3(1.3f, 1.3f, 1)).Ease(EaseType.EaseOutBack);
        HOTween.To(resultObj.transform, 1, parms);

        resultObj.UpdateResult(perc, paintedPicture.percents);
    }

    /// <summary>
    /// Fades text in from transparent while nudging its parent down. Alpha rises 0.02 about every
    /// 0.01 s, so roughly 50 steps move the parent about 0.25 units.
    /// </summary>
    IEnumerator ShowTextObject(TextMesh textObject)
    {
        textObject.color = new Color(textObject.color.r, textObject.color.g, textObject.color.b, 0);
        float alpha = textObject.color.a;
        while (textObject.color.a < 1)
        {
            yield return new WaitForSeconds(0.01f);
            textObject.transform.parent.transform.Translate(0, -0.005f, 0);
            alpha += 0.02f;
            textObject.color = new Color(textObject.color.r, textObject.color.g, textObject.color.b, alpha);
        }
    }

    /// <summary>
    /// Clears colour and bursts 30 drops from the controller, coloured with the old colours dimmed
    /// to 80%. With current false every part goes black. With current true only the current part is
    /// reset, keeping any channel a hint revealed.
    /// </summary>
    public void ResetColor(bool current = false, bool resetCounters = true)
    {
        if (isBlinking)
        {
            return;
        }

        float iter = 0;
        GameObject obj;
        float x;
        float y;

        List<Color> colors = new List<Color>();

        if (!current)
        {
            foreach (SpriteRenderer sr in paintedPicture.pictures)
            {
                colors.Add(sr.color * 0.8f);
                sr.color = Color.black;
            }
        }
        else
        {
            // Stops any colour tween on the part so the tween can't overwrite the reset colour.
            HOTween.Kill(currentPic);
            colors.Add(currentPic.color * 0.8f);
            // For example, if only green was revealed, (0.3, 0.7, 0.2) becomes (0, 0.7, 0).
            float tr = hintColors[GetPictureIndex()* 3] == 1 ? currentPic.color.r : 0;
            float tg = hintColors[GetPictureIndex() * 3 +1] == 1 ? currentPic.color.g : 0;
            float tb = hintColors[GetPictureIndex() * 3 + 2] == 1 ? currentPic.color.b : 0;
            currentPic.color = new Color(tr,tg,tb);
        }

        // iter runs from 1 to 30 radians, so the cosine and sine spread the drops around a circle.
        // The horizontal force is 300 to 399 times the cosine and the vertical force is 400 to 599
        // times the sine.
        for (int i = 0; i < 30; i++)
        {
            iter++;
            // Random.Range with ints excludes the maximum, so any index into colors is valid.
            // colors holds one entry in current mode and one per part otherwise.
            int colorIndex = Random.Range(0, colors.Count);
            Color col = colors[colorIndex];

            obj = Instantiate(dropPrefab, new Vector3(transform.localPosition.x, transform.localPosition.y, -5), Quaternion.identity) as GameObject;
            obj.transform.parent = transform;
            x = Random.Range(300, 400) * Mathf.Cos(iter);
            y = Random.Range(400, 600) * Mathf.Sin(iter);
            obj.GetComponent<Rigidbody2D>().AddForce(new Vector2(x, y));
            obj.transform.GetComponent<TrailRenderer>().material.color = col;
        }

        if (resetCounters)
        {
            UpdateCounters(true);
        }
    }

    /// <summary>
    /// Public entry point so other objects can show or hide the colour controls through this
    /// object's coroutine.
    /// </summary>
    public void ShowPlusButtons(bool show)
    {
        StartCoroutine(ShowChangeButtons(show));
    }
    /// <summary>
    /// To show, scales the plus buttons up, slides the counters in after 0.5 s and, after another
    /// 0.5 s, allows and forces a counter update. To hide, slides the counters down to y -1.8 first
    /// and then shrinks the buttons.
    /// </summary>
    IEnumerator ShowChangeButtons(bool show)
    {
        if (show)
        {
            foreach (Transform button in plusButtons)
            {
                HOTween.To(button.transform, 0.5f,
                    new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
            }
            yield return new WaitForSeconds(0.5f);

            foreach (Transform tr in countersPlaces)
            {
                HOTween.To(tr.transform, 1,
                    new TweenParms().Prop("localPosition", new Vector3(0, 0, -0.1f)).Ease(EaseType.EaseOutExpo));
            }
            yield return new WaitForSeconds(0.5f);

            // Until this point FixedUpdate leaves the counters alone.
            allowUpdateCounters = true;

            UpdateCounters(true);
        }
        else
        {
            foreach (Transform button in countersPlaces)
            {
                HOTween.To(button.transform, 0.5f,
                    new TweenParms().Prop("localPosition", new Vector3(0, -1.8f, -0.1f)).Ease(EaseType.EaseInExpo));
            }
            yield return new WaitForSeconds(0.5f);
            foreach (Transform button in plusButtons)
            {
                HOTween.To(button.transform, 0.5f,
                    new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack));
            }
        }	
    }

    /// <summary>
    /// To show, waits 2 s and brings in the OK and reset buttons unless the tutorial is on its Main
    /// step. To hide, the reset button disappears and after 1.2 s the hint button is disabled and
    /// the menu and hint buttons move to fixed positions.
    /// </summary>
    IEnumerator SetShowMenuButtons(bool show)
    {
        if (show)
        {
            yield return new WaitForSeconds(2);
            //если сейчас ВТОРОЙ урок обучения, то кнопка ок пока не показывается. 
            if (Tutorial.Instance.TutorialNow() != TutorialType.Main)
            {
                //кнопка ок
                btnOk.GetComponent<Button>().Appear(true);
                btnResetColor.GetComponent<Button>().Appear(false);
            }
            //кнопка Сбросить
            btnResetColor.GetComponent<Button>().Disable();

            parms = new TweenParms().Prop("localScale", new Vector3(0.8f, 0.8f, 1)).Ease(EaseType.EaseOutBack);
        }
        else
        {
            btnResetColor.GetComponent<Button>().Disappear();
            parms = new TweenParms().Prop("localScale", new Vector3(0f, 0f, 1)).Ease(EaseType.EaseInBack);
            yield return new WaitForSeconds(1.2f);

            hintButton.GetComponent<BoxCollider2D>().enabled = false;

            HOTween.To(menuButton.transform, 1, "localPosition", new Vector3(-1.95f, 4.4f, -0.1f));
            HOTween.To(hintButton.transform.parent, 1, "localPosition", new Vector3(2f, 4.3f, -0.1f));

        }
    }

    /// <summary>
    /// Shows every Button under the success group after a win, or under the fail group otherwise.
    /// </summary>
    public void ShowNavigationButtons(bool won)
    {
        if (won)
        {
            foreach (Button button in successButtons.GetComponentsInChildren<Button>())
            {
                button.Appear(true);
            }
        }
        else
        {
            foreach (Button button in failButtons.GetComponentsInChildren<Button>())
            {
                button.Appear(true);
            }
        }
    }

    /// <summary>
    /// Scores the painting. It counts the game, locks part switching, fades the music and hides the
    /// controls; after a second it puts a small copy of the target beside the shrunk painted
    /// picture. Each part scores the mean closeness of its three channels. Part scores are rounded,
    /// summed and averaged, then rescaled so an untouched black picture scores 0 and an exact match
    /// scores 100.
    /// </summary>
    IEnumerator Confirmation()
    {
        SaveManager.gamesCount++;
        changePartButton.GetComponent<BoxCollider2D>().enabled = false;
        SoundManager.Instance.MusicVolumeSmooth(false);

        StartCoroutine(ShowChangeButtons(false));
        yield return new WaitForSeconds(1);

        // The field is reassigned to this new scene copy of the target, which is parented under
        // truePlace at smallSize.
        addPicturePrefab = Instantiate(levelPrefs.properties[currentLevel-1].gameObject, new Vector3(1.3f, 2.5f, 0), Quaternion.identity) as GameObject;
        addPicturePrefab.transform.localScale = new Vector3(smallSize, smallSize, 1);
        addPicturePrefab.transform.parent = truePlace;
        addPicturePrefab.transform.localPosition = new Vector3(0, 0, -1);

        HOTween.To(Picture.transform, 1.0f, "position", new Vector3(-1.3f, 2.5f, 0));
        HOTween.To(Picture.transform, 1.0f, "localScale", new Vector3(smallSize, smallSize, 1));

        HOTween.To(truePlace.transform, 1.0f, "localPosition", new Vector3(1.3f, 2.5f, 0));

        float percentR = 0;
        float percentG = 0;
        float percentB = 0;

        percentRGB = 0;

        for (int i = 0; i < paintedPicture.pictures.Length; i++)
        {
            // Closeness is 100 minus the channel difference in percent; a painted 0.4 against a
            // target 0.6 gives 80.
            percentR = Mathf.Abs(1 - Mathf.Abs(paintedPicture.pictures[i].color.r - targetPicture.pictures[i].color.r)) * 100;
            percentG = Mathf.Abs(1 - Mathf.Abs(paintedPicture.pictures[i].color.g - targetPicture.pictures[i].color.g)) * 100;
            percentB = Mathf.Abs(1 - Mathf.Abs(paintedPicture.pictures[i].color.b - targetPicture.pictures[i].color.b)) * 100;

            percentRGB += Mathf.RoundToInt((percentR + percentG + percentB) / 3);
        }

        // percentRGB / Length is integer division, so the average is truncated before RoundToInt;
        // 171 over two parts gives 85.
        percentRGB = Mathf.RoundToInt(percentRGB / paintedPicture.pictures.Length);

        float startPercent = CalculateStartPercent();
        // Rescales between the black start and a perfect match; with a start of 40 and a raw score
        // of 70, (70-40)/(100-40)*100 gives 50. If the raw score equals the start and the level
        // name is "cat", the score is 100.
        percentRGB = percentRGB == startPercent && paintedPicture.levelName == "cat" ? 100 : Mathf.RoundToInt((percentRGB - startPercent) / (100 - startPercent) * 100);

        yield return new WaitForSeconds(1);

        ShowResult(percentRGB);

        int starsCount = 0;
        for (int i = 0; i < 3; i++)
        {
            // paintedPicture.percents must hold at least three thresholds, one per star, in
            // ascending order.
            if (percentRGB >= paintedPicture.percents[i])
            {
                starsCount++;
            }
        }
        // The star count is the number of thresholds reached, from 0 to 3, and it is saved with
        // the score.
        SaveManager.SaveProgress(starsCount, percentRGB);

        if (starsCount > 0)
        {
            Tutorial.Instance.SetFlag(TutorialFlagType.Win);
            SaveManager.winCount++;

            AnalManager.LogEvent("Game", "Completed level", "L: " + currentLevel);
        }
    }

    /// <summary>
    /// Scores an all-black picture against the target with the same per-part rounding and truncated
    /// average as Confirmation. A part with target (0.2, 0.5, 0.8) scores (80+50+20)/3 = 50.
    /// </summary>
    private int CalculateStartPercent()
    {
        float percentR = 0;
        float percentG = 0;
        float percentB = 0;

        int startPercentRGB = 0;

        for (int i = 0; i < paintedPicture.pictures.Length; i++)
        {
            percentR = Mathf.Abs(1 - Mathf.Abs(targetPicture.pictures[i].color.r)) * 100;
            percentG = Mathf.Abs(1 - Mathf.Abs(targetPicture.pictures[i].color.g)) * 100;
            percentB = Mathf.Abs(1 - Mathf.Abs(targetPicture.pictures[i].color.b)) * 100;

            startPercentRGB += Mathf.RoundToInt((percentR + percentG + percentB) / 3);
        }

        startPercentRGB = Mathf.RoundToInt(startPercentRGB / paintedPicture.pictures.Length);
        return startPercentRGB;
    }

    public void Confirm()
    {
        StartCoroutine(Confirmation());
        StartCoroutine(SetShowMenuButtons(false));
    }

    /// <summary>
    /// Finds the current part in the painted array by reference and returns 0 if it is absent.
    /// Target parts are read at this same index, so both pictures must list their parts in the same
    /// order.
    /// </summary>
    private int GetPictureIndex()
    {
        for (int i=0; i<paintedPicture.pictures.Length; i++)
        {
            if (paintedPicture.pictures[i] == currentPic)
            {
                return i;
            }
        }
        return 0;
    }
}
