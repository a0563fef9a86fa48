/*
 * Shows one page of a popup panel at a time over a dimmed shadow, and keeps a single instance
 * alive across scene loads. SetActivePage opens the panel at once if its x scale is zero. It then
 * hides every child of the panel, activates the page found in pagePack, and lets PopUpAction fill
 * the tip page from the saved hint count. PopUp and PopDown either set the scale, the shadow alpha
 * and the blocking collider in one frame, or tween the scale with HOTween while the SetShadow
 * coroutine fades the shadow. With the tween, SetShadow only switches the collider after its fade
 * has finished.
 */
using System.Collections;

using UnityEngine;

using Holoville.HOTween;

[ExecuteInEditMode]
public class PopUpWindow : MonoBehaviour
{

    #region Public_Fields

    public TextMesh infoText;
    public TextMesh tipCountText;

    public SpriteRenderer shadow;

    public Transform panel;

    public PageSet[] pagePack;

    public static PopUpWindow Instance;
    #endregion

    #region Private_Fields
    #endregion

    #region Public_Methods
    #endregion

    #region Private_Methods

    private void Start()
    {

        // The first copy to start claims Instance and survives scene loads, and any later copy
        // destroys its own object, so every scene can carry one without duplicates.
        if(Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void SetInfo(string text)
    {
        infoText.text = text;
    }

    public void SetActivePage(PageType pageType)
    {
        // A zero x scale is how a closed panel is recognised; PopUp runs with its default
        // forceOpen, so it snaps open and plays the popup sound.
        if (panel.transform.localScale.x == 0)
        {
            PopUp();
        }
        // All children are hidden before the chosen page is shown, so exactly one page stays
        // visible as long as the page objects are children of panel.
        for(int i = 0; i < panel.childCount; i++)
        {
            panel.GetChild(i).gameObject.SetActive(false);
        }
        GetPage(pageType).page.SetActive(true);
        PopUpAction(pageType);
    }
    public void PopUpAction(PageType pageType)
    {
        if (pageType == PageType.Tip)
        {
            // additionals[0] is shown only with at least one hint, and additionals[1] must carry a
            // TextMesh to receive the no-hints message.
            GetPage(PageType.Tip).additionals[0].gameObject.SetActive(SaveManager.hintsCount > 0);

            if (SaveManager.hintsCount < 1)
            {
                GetPage(PageType.Tip).additionals[1].GetComponent<TextMesh>().text = "There is no hints\n You can get hints\nby watching video\nor during the game";
            }
            else
            {
                tipCountText.text = string.Format("You have {0} hints", SaveManager.hintsCount);
            }
        }
    }


    private void PopUp(bool forceOpen = true)
    {
        // The instant branch sets the final state in one frame; in the tween branch the collider
        // is enabled only when SetShadow finishes its fade in.
        if (forceOpen)
        {
            panel.transform.localScale = new Vector3(1, 1, 1);
            shadow.color = new Color(0, 0, 0, 0.7f);
            GetComponent<BoxCollider2D>().enabled = true;

            SoundManager.Instance.PlaySound(SoundType.PopUp);
        }
        else
        {
            StartCoroutine(SetShadow(true));
            TweenParms parms = new TweenParms();
                parms.Prop("localScale", new Vector3(1,1,1));
                parms.Ease(EaseType.EaseOutBack);
            HOTween.To(panel.transform, 1f, parms);
        }
    }

    public void PopDown(bool forceClose = true)
    {
        if (forceClose)
        {
            panel.transform.localScale = new Vector3(0, 0, 1);
            shadow.color = new Color(0, 0, 0, 0);
            GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            StartCoroutine(SetShadow(false));
            TweenParms parms = new TweenParms();
            parms.Prop("localScale", Vector3.zero);
            parms.Ease(EaseType.EaseInBack);
            HOTween.To(panel.transform, 1f, parms);
        }
    }

    IEnumerator SetShadow(bool active)
    {
        // Fading in goes from 0 to 0.7 in 0.05 steps, about 14 steps. Fading out goes from 0.7 to
        // 0 in 0.01 steps of 0.01 s each, about 70 steps, so closing takes longer than opening.
        float opacity = active ? 0 : 0.7f;
        if(active)
        {
            while (opacity < 0.7f)
            {
                opacity += 0.05f;
                shadow.color = new Color(0, 0, 0, opacity);
                yield return new WaitForSeconds(0.001f);
            }
            GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            while (opacity > 0f)
            {
                opacity -= 0.01f;
                shadow.color = new Color(0, 0, 0, opacity);
                yield return new WaitForSeconds(0.01f);
            }
            GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    /// <summary>
    /// This is a linear search by pageType; if no entry matches it returns pagePack[0], so an empty
    /// pagePack throws here.
    /// </summary>
    private PageSet GetPage(PageType type)
    {
        foreach (PageSet page in pagePack)
        {
            if (page.pageType == type)
            {
                return page;
            }
        }
        return pagePack[0];
    }


    #endregion

    public enum PopUpType
    {
        Shop,
        Info
    }
}
