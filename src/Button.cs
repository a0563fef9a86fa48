/*
 * Drives a clickable sprite button. Pressing swaps in the pressed sprite and lowers the icon;
 * releasing restores them and, if the press began on this button, runs the action picked by the
 * operation field. ButtonAction dispatches that enum to the game singletons, scene loads, store
 * links and leaderboard reporting. Start hides flagged buttons, runs per-operation setup and
 * refreshes on/off labels, while Appear and Disappear fade every child SpriteRenderer's alpha in
 * coroutines and toggle the BoxCollider2D. The clicked flag links OnMouseDown to exactly one
 * release through OnMouseUp or OnMouseExit.
 */
using UnityEngine;
using System.Collections;

public class Button : MonoBehaviour
{
    public SoundType soundTypeOn;
    public SoundType soundTypeOff = SoundType.SimpleClickOff;
    [HideInInspector]
    public SpriteRenderer srToChange;
    [HideInInspector]
    public SpriteRenderer icon;
    [HideInInspector]
    public Sprite spriteOn;
    [HideInInspector]
    public Sprite spriteOff;
    [HideInInspector]
    public float iconDown;
    /// <summary>
    /// Resting local y of the icon; press and release both compute from it, so repeated presses
    /// never accumulate drift.
    /// </summary>
    float startIconPosY;
	public operationType operation;
	public bool hideOnStart;
	
	public buttonTypes buttonType;
	/// <summary>
	/// Objects used by the Settings, Music and Sound operations; index 0 must be assigned for them.
	/// </summary>
	public GameObject[] additionals;
	/// <summary>
	/// Cleared by Disable and set by Enable; FixedUpdate reads it for the RemoveAdsMenu operation.
	/// </summary>
	bool isActive=true;
	[HideInInspector]
	public bool clicked;
    Transform[] childs;

   
    /// <summary>
    /// Captures the resting height before Start, whose StartAction may call Disable and lower the
    /// icon.
    /// </summary>
    void Awake()
    {
        if (icon != null)
        {
            startIconPosY = icon.transform.localPosition.y;
        }
    }

	void Start () {
		// Zero alpha and no collider leave the button invisible and unclickable until Appear fades
		// it in.
		if (hideOnStart&&buttonType==buttonTypes.usual) {
            foreach (SpriteRenderer b in gameObject.GetComponentsInChildren<SpriteRenderer>())
            {
                b.color = new Color(b.color.r, b.color.g, b.color.b, 0);
            }
			GetComponent<BoxCollider2D>().enabled=false;

		}
        // Setup comes first so a RemoveAdsMenu button is already disabled or queued for
        // destruction before its labels refresh.
        StartAction();
        UpdateButtonState();
	}
	
	
	void OnMouseDown(){
		// Marks that the press began here, so only a matching release fires the action.
		clicked=true;
        MouseDownAction();
	}

	
	
	void OnMouseUp(){

		// If the pointer left first, OnMouseExit has already cleared the flag, so dragging off a
		// button cancels it.
		if(clicked){
            MouseUpAction();
            ButtonAction();
			clicked=false;
		}
	}
	/// <summary>
	/// Plays the Animation if one exists and is idle, and ends a pending press visually without
	/// firing the action.
	/// </summary>
	public virtual void OnMouseExit(){
		if(GetComponent<Animation>()!=null&&!GetComponent<Animation>().isPlaying)
			GetComponent<Animation>().Play();
        if (clicked)
        {
            MouseUpAction();
            clicked = false;
        }
	}
	
	public void Appear(bool colliderOn=true){
		// Stopping every coroutine on this component cancels an opposite fade still in progress,
		// which would otherwise fight this one over alpha.
		StopAllCoroutines();
		// Unity refuses to start coroutines on an inactive object, so the fade is skipped then.
		if(gameObject.activeInHierarchy)
		StartCoroutine(IAppear(colliderOn));
	}
	
	public void Disappear(){
		StopAllCoroutines();
        if (gameObject.activeInHierarchy)
            StartCoroutine(IDisappear());
		// The collider turns off at once rather than after the fade, so a fading button can't be
		// clicked.
		GetComponent<BoxCollider2D>().enabled=false;
	}
	
	void FixedUpdate ()
    {
		// A disabled RemoveAdsMenu button re-enables itself here, so the Disable from StartAction
		// lasts only until the next physics step.
		if(operation==operationType.RemoveAdsMenu&&!isActive){
            Enable();
        }
	}
	
	IEnumerator IAppear(bool colliderOn){
        // The alpha is read from the first renderer, so at least one SpriteRenderer must exist on
        // this object or its children. Each tick adds 0.04 after a wait of at least 0.01 s, so
        // fading from 0 takes about 25 ticks.
        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
        float alpha = renderers[0].color.a;
		while(alpha<1){
			yield return new WaitForSeconds(0.01f);
			alpha+=0.04f;
			foreach(SpriteRenderer b in renderers){
                b.color = new Color(b.color.r, b.color.g, b.color.b, alpha);
			}
		}
		// The collider state is applied only after the fade finishes.
		GetComponent<BoxCollider2D>().enabled=colliderOn;
	}
	
	IEnumerator IDisappear(){
        // Mirrors IAppear, stepping alpha down by 0.04; the collider is left alone, because
        // Disappear has already turned it off.
        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
        float alpha = renderers[0].color.a;
        while (alpha > 0){
			yield return new WaitForSeconds(0.01f);
			alpha-=0.04f;
			foreach(SpriteRenderer b in renderers){
				b.color = new Color(b.color.r, b.color.g, b.color.b, alpha);
			}
		}
	}

    /// <summary>
    /// Only usual buttons change sprite and icon; the on-sound plays for every type whenever a
    /// SoundManager instance exists.
    /// </summary>
    public virtual void MouseDownAction()
    {
        if (buttonType == buttonTypes.usual)
        {
            srToChange.sprite = spriteOn;
            icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, startIconPosY - iconDown, icon.transform.localPosition.z);
        }
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound(soundTypeOn, 1, 1);
        }
    }
    /// <summary>
    /// Restores the released look from startIconPosY and plays soundTypeOff, the counterpart of
    /// MouseDownAction.
    /// </summary>
    public virtual void MouseUpAction()
    {
        if (buttonType == buttonTypes.usual)
        {
            srToChange.sprite = spriteOff;
            icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, startIconPosY, icon.transform.localPosition.z);
        }
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound(soundTypeOff, 1, 1);
        }
    }

	void LoadLevel(string sceneName){
		Application.LoadLevel(sceneName);
	}
	void LoadLevel(int sceneIndex){
		Application.LoadLevel(sceneIndex);
	}
	
	IEnumerator Lock(float delay){
		GetComponent<BoxCollider2D>().enabled=false;
		yield return new WaitForSeconds(delay);
		GetComponent<BoxCollider2D>().enabled=true;
	}

    /// <summary>
    /// Gives the pressed look and blocks clicks; unlike MouseDownAction, it tolerates a missing
    /// icon.
    /// </summary>
    public virtual void Disable()
    {
        isActive = false;
        GetComponent<BoxCollider2D>().enabled = false;
        if (buttonType == buttonTypes.usual)
        {
            srToChange.sprite = spriteOn;
            if (icon != null)
                icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, startIconPosY - iconDown, icon.transform.localPosition.z);
        }
    }
    /// <summary>
    /// Reverses Disable: restores the released look and the collider.
    /// </summary>
    public virtual void Enable()
    {
        isActive = true;
        GetComponent<BoxCollider2D>().enabled = true;
        if (buttonType == buttonTypes.usual)
        {
            srToChange.sprite = spriteOff;
            if (icon != null)
                icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, startIconPosY, icon.transform.localPosition.z);
        }
    }

	void StartAction(){
		switch (operation) {
            case operationType.Music:
                additionals[0].SetActive(SaveManager.musicOn);
                break;
            case operationType.Sound:
                additionals[0].SetActive(SaveManager.soundOn);
                break;
            case operationType.RemoveAdsMenu:
                // Destroy takes effect at the end of the frame, so UpdateButtonState still runs on
                // this object after this line.
                if (PlayerPrefs.GetInt("AdsRemoved") == 1)
                {
                    Destroy(this.gameObject);
                }
                else
                {
                    Disable();
                }
                break;

                
		}
	}

	/// <summary>
	/// Runs on release after MouseUpAction; subclasses such as LevelButton override it completely.
	/// </summary>
	public virtual void ButtonAction(){
        switch (operation)
        {
            case operationType.Exit:
                Application.Quit();
                break;
            case operationType.AddR:
                // Each Add case passes one colour to MainController and records the PushedPlus
                // tutorial flag.
                MainController.Instance.AddColor(ColorType.Red);
                Tutorial.Instance.SetFlag(TutorialFlagType.PushedPlus);
                break;
            case operationType.AddG:
                MainController.Instance.AddColor(ColorType.Green);
                Tutorial.Instance.SetFlag(TutorialFlagType.PushedPlus);
                break;
            case operationType.AddB:
                MainController.Instance.AddColor(ColorType.Blue);
                Tutorial.Instance.SetFlag(TutorialFlagType.PushedPlus);
                break;
            case operationType.StartLevel:
                MainController.Instance.StartGame();
                // The button fades out and loses its collider once the game starts.
                Disappear();
                Tutorial.Instance.SetFlag(TutorialFlagType.PushedStart);
                break;
            case operationType.Apply:
                MainController.Instance.Confirm();
                Disappear();
                Tutorial.Instance.SetFlag(TutorialFlagType.PushedAccept);
                break;
            case operationType.ResetColor:
                MainController.Instance.ResetColor(true, true);
                break;
            case operationType.ChangePart:
                MainController.Instance.ChangePart();
                Tutorial.Instance.SetFlag(TutorialFlagType.PushedChangePart);
                break;
            case operationType.Tip:
                PopUpWindow.Instance.SetActivePage(PageType.Tip);
                break;
            case operationType.UseTip:
                PopUpWindow.Instance.SetActivePage(PageType.UseTip);
                AnalManager.LogEvent("Button", "UseHint");
                break;
            case operationType.BuyTip:
                PopUpWindow.Instance.SetActivePage(PageType.BuyTip);
                break;
            case operationType.RemoveAdsMenu:
                PopUpWindow.Instance.SetActivePage(PageType.RemoveAds);
                break;
            case operationType.ClosePopUp:
                PopUpWindow.Instance.PopDown(true);
                break;
            case operationType.UseTipR:
                // Hint indexes 0, 1 and 2 match red, green and blue, as in the Add cases.
                MainController.Instance.UseHint(0);
                PopUpWindow.Instance.PopDown(true);
                AnalManager.LogEvent("Button", "UseHintRed");
                break;
            case operationType.UseTipG:
                MainController.Instance.UseHint(1);
                PopUpWindow.Instance.PopDown(true);
                AnalManager.LogEvent("Button", "UseHintGreen");
                break;
            case operationType.UseTipB:
                MainController.Instance.UseHint(2);
                PopUpWindow.Instance.PopDown(true);
                AnalManager.LogEvent("Button", "UseHintBlue");
                break;
            case operationType.Share:
                AnalManager.LogEvent("Button", "SHARE_RESULT");
                // The share text is MainController's shareWinString plus a fixed suffix.
                FindObjectOfType<NativeShare>().ShareScreenshotWithText(MainController.Instance.shareWinString + " https://play.google.com/store/apps/details?id=com.Lantavo.CreatorOfColor #RedTubeGame");
                break;
            case operationType.Settings:
                additionals[0].SetActive(!additionals[0].activeSelf);
                break;
            case operationType.Music:
                // Flips the static flag, mirrors it on the indicator, then asks SoundManager to
                // apply the new state.
                SaveManager.musicOn = !SaveManager.musicOn;
                additionals[0].SetActive(SaveManager.musicOn);
                SoundManager.Instance.UpdateState();
                break;
            case operationType.Sound:
                SaveManager.soundOn = !SaveManager.soundOn;
                additionals[0].SetActive(SaveManager.soundOn);
                SoundManager.Instance.UpdateState();
                break;
            case operationType.GoTo3D:
                // CheckBetweenLevelsAction tests for the R3D key with HasKey, so setting it stops
                // that prompt; the prefs are saved before OpenURL leaves the app.
                PlayerPrefs.SetInt("R3D", 1);
                PlayerPrefs.Save();
                PopUpWindow.Instance.PopDown(true);
                Application.OpenURL("market://details?id=com.Lantavo.RedTube3D");
                AnalManager.LogEvent("Button", "Go to R3D");
                break;
            case operationType.PrevWorld:
                FindObjectOfType<Map>().ChangePage(SaveManager.currentPage - 1, false);
                break;
            case operationType.NextWorld:
                FindObjectOfType<Map>().ChangePage(SaveManager.currentPage + 1, false);
                break;
            case operationType.RateLater:
                PopUpWindow.Instance.PopDown(true);
                break;
            case operationType.RemoveAds:
                // The purchase operations only show a "Wait..." info page here.
                PopUpWindow.Instance.SetInfo("Wait...");
                PopUpWindow.Instance.SetActivePage(PageType.Info);
                break;
            case operationType.BuyTipS:
                PopUpWindow.Instance.SetInfo("Wait...");
                PopUpWindow.Instance.SetActivePage(PageType.Info);
                break;
            case operationType.BuyTipM:
                PopUpWindow.Instance.SetInfo("Wait...");
                PopUpWindow.Instance.SetActivePage(PageType.Info);
                break;
            case operationType.BuyTipL:
                PopUpWindow.Instance.SetInfo("Wait...");
                PopUpWindow.Instance.SetActivePage(PageType.Info);
                break;
            case operationType.Restart:
                // A between-levels popup may take the place of the restart; otherwise scene 3, the
                // same scene LevelButton uses to play a level, is reloaded.
                AdsManager.Instance.CheckAds();
                if (CheckBetweenLevelsAction())
                    break;
                ShadowManager.Instance.GoToLevel(3);
                break;
            case operationType.GoToMap:
                // From scene 3 the map is reached through ShadowManager's scene 2; any other scene
                // loads "Levels" by name.
                if (Application.loadedLevel == 3)
                    ShadowManager.Instance.GoToLevel(2);
                else
                    LoadLevel("Levels");
                break;
            case operationType.GoToMenu:
                LoadLevel("MainMenu");
                break;
            case operationType.Rate:
                // The Rated key suppresses the rating prompt in CheckBetweenLevelsAction.
                PlayerPrefs.SetInt("Rated", 1);
                Application.OpenURL("market://details?id=com.Lantavo.CreatorOfColor");
                AnalManager.LogEvent("Button", "RateIt");
                PopUpWindow.Instance.PopDown(true);
                break;
            case operationType.Leaderboard:
                // Activates Play Games, signs in if needed, then reports SaveManager.score and
                // opens the leaderboard UI only when the report succeeds.
                GooglePlayGames.PlayGamesPlatform.Activate();
                if (!Social.localUser.authenticated)
                {
                    Social.localUser.Authenticate((bool authenticated) =>
                    {
                        Social.ReportScore(SaveManager.score, "YOUR_LEADERBOARD_ID", (bool success) =>
                        {
                            if (success)
                            {
                                ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
                            }
                            else
                            {

                            }
                        });
                    });
                }
                else
                {
                    Social.ReportScore(SaveManager.score, "YOUR_LEADERBOARD_ID", (bool success) =>
                    {

                        if (success)
                        {
                            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
                        }
                        else
                        {

                        }
                    });
                }
                // This is logged at once, before the asynchronous callbacks finish.
                AnalManager.LogEvent("Button", "Leaderboard");
                break;
            case operationType.GoToNextLevel:
                // The collider is turned off so a second tap can't navigate twice;
                // CheckBetweenLevelsAction turns it back on when it shows a popup.
                GetComponent<BoxCollider2D>().enabled = false;
                // A ChLevel beyond the number of level properties is reset to 36 with page 5, and
                // the game returns to the map.
                if (PlayerPrefs.GetInt("ChLevel") > MainController.Instance.levelPrefs.properties.Count)
                {
                    PlayerPrefs.SetInt("ChLevel", 36);
                    PlayerPrefs.SetInt("LastOpenedPage", 5);
                    ShadowManager.Instance.GoToLevel(2);
                }
                else
                    if (SaveManager.currentLevel == MainController.Instance.levelPrefs.properties.Count)
                {
                    SaveManager.currentPage++;
                    ShadowManager.Instance.GoToLevel(2);
                }
                else
                {
                    AdsManager.Instance.CheckAds();
                    if (CheckBetweenLevelsAction())
                    {
                        break;
                    }
                    // ChLevel is checked again after the ads and popup checks.
                    if (PlayerPrefs.GetInt("ChLevel") > MainController.Instance.levelPrefs.properties.Count)
                    {
                        PlayerPrefs.SetInt("ChLevel", 36);
                        PlayerPrefs.SetInt("LastOpenedPage", 5);
                        ShadowManager.Instance.GoToLevel(2);
                    }
                    else
                        if (SaveManager.currentLevel % 9 == 0)
                        {
                            ShadowManager.Instance.GoToLevel(2);
                        }
                        else
                        {
                            SaveManager.currentLevel++;
                            ShadowManager.Instance.GoToLevel(3);
                        }
                }
                break;
            case operationType.No:
                ShadowManager.Instance.GoToLevel(1);
                SaveManager.FirstButtonPushed("no");
                break;
            case operationType.Never:
                // Helper.Start reads Never as 1 and jumps straight to scene 1 on later launches.
                PlayerPrefs.SetInt("Never", 1);
                ShadowManager.Instance.GoToLevel(1);
                SaveManager.FirstButtonPushed("never");

                break;
        }
	}

    /// <summary>
    /// Returns true when it opened a popup, and callers then stop navigating. For example, with
    /// gamesCount 18, ads3D on and no R3D key, it bumps the count to 19 and shows the R3D page, so
    /// that prompt next matches at 27. A count of 0 also matches. The rating prompt follows the
    /// same scheme every 7 wins, and the collider is re-enabled so the button works once the popup
    /// closes.
    /// </summary>
    public bool CheckBetweenLevelsAction()
    {
        if (SaveManager.gamesCount % 9 == 0 && AdsManager.Instance.ads3D && !PlayerPrefs.HasKey("R3D"))
        {
            SaveManager.gamesCount++;
            PopUpWindow.Instance.SetActivePage(PageType.R3D);
            GetComponent<BoxCollider2D>().enabled = true;
            return true;
        }
        else
            if (SaveManager.winCount % 7 == 0 && !PlayerPrefs.HasKey("Rated"))
            {
                SaveManager.winCount++;
                PopUpWindow.Instance.SetActivePage(PageType.RateGame);
                GetComponent<BoxCollider2D>().enabled = true;
                return true;
            }
        return false;
    }
    void EnableCollider(int sec)
    {
        StartCoroutine(IEnableCollider(sec));
    }
    /// <summary>
    /// Turns the collider back on after a whole number of seconds.
    /// </summary>
    IEnumerator IEnableCollider(int sec){
		yield return new WaitForSeconds(sec);
		GetComponent<BoxCollider2D>().enabled=true;
	}

    /// <summary>
    /// Game Center callback: on success it opens the "red_leaders" leaderboard for all time,
    /// otherwise it only logs a warning.
    /// </summary>
    void ScoreSubmitted(bool success)
    {
        if (!success)
        {
            Debug.LogWarning("Failed to submit score");
            return;
        }

        UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowLeaderboardUI("red_leaders", UnityEngine.SocialPlatforms.TimeScope.AllTime);
    }
    /// <summary>
    /// Reports the Score stored in PlayerPrefs to "red_leaders", with ScoreSubmitted handling the
    /// result.
    /// </summary>
    void Auth(bool success)
    {
        if (success)
        {
            Social.ReportScore(PlayerPrefs.GetInt("Score"), "red_leaders", ScoreSubmitted);
        }
        else
        {
            Debug.Log("Failed to report score");
        }
    }

    /// <summary>
    /// For Music and Sound, the enum name serves as the PlayerPrefs key. A stored 0 makes children
    /// 0 and 1 read "off" with child 0 dimmed to alpha 0.2; any other value reads "on" at alpha
    /// 0.6. Nothing changes while the key is absent.
    /// </summary>
    void UpdateButtonState()
    {
        if (operation == operationType.Music || operation == operationType.Sound)
        {
            string keyString = operation.ToString();
            if (PlayerPrefs.HasKey(keyString))
            {
                transform.GetChild(0).GetComponent<TextMesh>().text = PlayerPrefs.GetInt(keyString) == 0 ? keyString + "\noff" : keyString + "\non";
                transform.GetChild(1).GetComponent<TextMesh>().text = PlayerPrefs.GetInt(keyString) == 0 ? keyString + "\noff" : keyString + "\non";
                transform.GetChild(0).GetComponent<TextMesh>().color = PlayerPrefs.GetInt(keyString) == 0 ? new Color(1f,1f,1f,0.2f): new Color(1f, 1f, 1f, 0.6f);
            }
        }
    }
}
