/*
 * Persistent full-screen sprite that covers scene changes. GoToLevel fades its alpha up with the
 * collider enabled to block input, then loads the level, and OnLevelWasLoaded fades it back out
 * and disables the collider. isProcessing stops a second GoToLevel while a fade is running.
 */
using UnityEngine;
using System.Collections;

public class ShadowManager : MonoBehaviour
{
    #region Instance

    public static ShadowManager Instance;

    #endregion

    #region Fields

    private SpriteRenderer mySprite;

    private float opacity;

    private bool isProcessing;

    #endregion

    #region Methods

    public void GoToLevel(int levelNum)
    {
        if(!isProcessing)
            StartCoroutine(LoadLevel(levelNum));
    }

    private void Start()
    {
        if(Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            mySprite = transform.GetComponent<SpriteRenderer>();
        }

    }

    private void OnLevelWasLoaded(int level)
    {
        // opacity is left at 1 or above only after LoadLevel's fade in, so only loads started
        // through GoToLevel trigger the fade out.
        if (opacity > 0f)
        {
            StartCoroutine(RemoveShadow());
        }
    }

    private IEnumerator RemoveShadow()
    {
        isProcessing = true;
        opacity = 1;
        while (opacity > 0f)
        {
            opacity -= 0.04f;
            mySprite.color = new Color(mySprite.color.r, mySprite.color.g, mySprite.color.b, opacity);
            yield return new WaitForSeconds(0.01f);
        }
        GetComponent<BoxCollider2D>().enabled = false;

        isProcessing = false;
    }

    private IEnumerator LoadLevel(int level)
    {
        isProcessing = true;
        GetComponent<BoxCollider2D>().enabled = true;
        opacity = 0;
        // Steps of 0.04 every 0.01 s reach full opacity in about 25 steps. isProcessing is cleared
        // before the load, and RemoveShadow sets it again in the new scene.
        while (opacity < 1f)
        {
            opacity += 0.04f;
            mySprite.color = new Color(mySprite.color.r, mySprite.color.g, mySprite.color.b, opacity);
            yield return new WaitForSeconds(0.01f);
        }
        isProcessing = false;
        Application.LoadLevel(level);
    }
    #endregion

}
