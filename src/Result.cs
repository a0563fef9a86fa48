/*
 * Animates an end-of-level result: a counting percentage, a progress ring built from half-circle
 * sprites, three threshold marks and three stars. UpdateResult starts GetResult, which stores the
 * thresholds in percents, rotates the marks, waits one second and starts fading in the star
 * places. It then raises shownPercent step by step, calling UpdateCircle, UpdateColor and
 * UpdateStars on each step. UpdateColor and UpdateStars read percents, so they only work after
 * GetResult has set it. When counting ends, the passing result goes to the controller and a win or
 * lose sound plays. A first 100% on a level grants a hint with a bulb and hint-button animation.
 */
using System.Collections;

using UnityEngine;

using Holoville.HOTween;

public class Result : MonoBehaviour
{

    #region Public_Fields

    public SpriteRenderer c_back_half;
    public SpriteRenderer c_full;
    public SpriteRenderer c_half;
    public SpriteRenderer c_half2;
    public SpriteRenderer c_back_half2;
    public SpriteRenderer c_half_help;

    public SpriteRenderer start_shadow;

    public MainController controller;

    public Transform[] marks;
    public Transform[] stars;
    public SpriteRenderer[] starsPlaces;

    public Color colorBr;
    public Color colorSl;
    public Color colorGl;
    public Color colorSimple;

    public TextMesh percentsText;
    #endregion

    #region Private_Fields

    private int[] percents;

    public bool withTween;

    public GameObject bulb;
    public Transform bulbDir;
    #endregion

    #region Public_Methods
    #endregion

    #region Private_Methods

    /// <summary>
    /// The colour comes from the highest threshold reached: with thresholds {50, 75, 90}, a value
    /// of 80 picks colorSl and 40 picks colorSimple. Each mark stays visible only while perc is
    /// below its own threshold.
    /// </summary>
    private void UpdateColor(float perc)
    {
        Color col;
        if (perc >= percents[2])
        {
            col = colorGl;
        }
        else if (perc >= percents[1])
        {
            col = colorSl;
        }
        else if (perc >= percents[0])
        {
            col = colorBr;
        }
        else
        {
            col = colorSimple;
        }
        marks[0].gameObject.SetActive(perc < percents[0]);
        marks[1].gameObject.SetActive(perc < percents[1]);
        marks[2].gameObject.SetActive(perc < percents[2]);

        c_half.color = col;
        c_half2.color = col;
        c_full.color = col;
        c_half_help.color = col;
        start_shadow.color = col;
    }

    private void UpdateCircle(float percent)
    {
        start_shadow.enabled = percent > 0;
        // The second half pieces are shown only strictly between 35 and 65 percent.
        c_half2.enabled = percent < 65 && percent > 35;
        c_back_half2.enabled = percent < 65 && percent > 35;
        if (percent >= 100)
        {
            c_full.enabled = true;
        }
        else if (percent < 100 && percent > 50)
        {
            marks[0].transform.localPosition = new Vector3(marks[0].transform.localPosition.x, marks[0].transform.localPosition.y, -1.012f);
            marks[1].transform.localPosition = new Vector3(marks[1].transform.localPosition.x, marks[1].transform.localPosition.y, -1.012f);
            marks[2].transform.localPosition = new Vector3(marks[2].transform.localPosition.x, marks[2].transform.localPosition.y, -1.012f);

            c_full.enabled = false;
            c_back_half.enabled = false;

            c_half.enabled = true;
            c_half_help.enabled = true;

            // Above 50, c_half is fixed at 0 degrees and c_half_help turns by -3.6 degrees for
            // each percent past 50, so 75 gives -90.
            float angle = -360 * (percent - 50) / 100;

            c_half.transform.rotation = Quaternion.Euler(0, 0, 0);

            if (withTween)
            {
                HOTween.To(c_half_help.transform, 3f, "rotation", new Vector3(0, 0, angle));
            }
            else
            {
                c_half_help.transform.rotation = Quaternion.Euler(0, 0, angle);
            }
        }
        else if (percent <= 50 && percent > 0)
        {
            c_full.enabled = false;
            c_back_half.enabled = true;

            c_half_help.enabled = false;

            c_half.enabled = true;

            // At or below 50, only c_half turns: 50 gives 0 degrees and 25 gives 90. With
            // withTween set, both ring branches rotate over 3 s through HOTween instead of
            // snapping.
            float angle = 180 * (50 - percent) / 50;
            if (!withTween)
            {
                c_half.transform.rotation = Quaternion.Euler(0, 0, angle);
            }
            else
            {
                HOTween.To(c_half.transform, 3f, "rotation", new Vector3(0, 0, angle));
            }
        }
        else
        {
            // At zero or below, the ring pieces and the start shadow are hidden.
            c_full.enabled = false;
            c_half.enabled = false;
            c_half_help.enabled = false;
            start_shadow.enabled = false;
        }
    }

    /// <summary>
    /// percent is the final score; thresholds holds the three star thresholds, lowest first.
    /// </summary>
    IEnumerator GetResult(int percent, int[] thresholds)
    {
        percents = thresholds;

        // Each mark sits at -3.6 degrees per percent of its threshold, so a threshold of 75 gives
        // -270, matching the angles UpdateCircle uses for the ring.
        float angle = -360 * thresholds[0] / 100.0f;
        marks[0].transform.rotation = Quaternion.Euler(0, 0, angle);
        angle = -360 * thresholds[1] / 100.0f;
        marks[1].transform.rotation = Quaternion.Euler(0, 0, angle);
        angle = -360 * thresholds[2] / 100.0f;
        marks[2].transform.rotation = Quaternion.Euler(0, 0, angle);

        yield return new WaitForSeconds(1);

        StartCoroutine(ShowStarPlaces());

        // Counting starts at 2 for any positive score and at 0 otherwise; with a score of 0 the
        // loop body never runs and the ring is left as it was.
        float shownPercent = percent > 0 ? 2 : 0;
        float speed = 1;
        SoundManager.Instance.PlaySound(SoundType.Percent);
        while (shownPercent < percent)
        {
            // Each step waits half of the last frame's deltaTime, which normally resumes on the
            // next frame, so counting advances about one step per frame.
            yield return new WaitForSeconds(0.5f * Time.deltaTime);

            shownPercent += speed;
            percentsText.text = (int)shownPercent + "%";
            UpdateCircle(shownPercent);
            UpdateColor(shownPercent);
            UpdateStars(shownPercent);

            // Counting slows from 0.5 to 0.2 per step once the first threshold is reached, so the
            // last shown value can pass percent by up to one step.
            speed = shownPercent >= thresholds[0] ? 0.2f : 0.5f;
        }

        SoundManager.Instance.StopSound(SoundType.Percent);

        // Passing means reaching at least the lowest threshold, thresholds[0].
        controller.ShowNavigationButtons(percent >= thresholds[0]);

        SoundManager.Instance.PlaySound(percent >= thresholds[0] ? SoundType.Win : SoundType.Lose);

        // The medal key makes this reward one-time per level; the hint is added and the medal
        // stored before the animation starts.
        if (percent == 100 && !SaveManager.hasMedalForLevel)
        {
            SaveManager.hintsCount++;
            SaveManager.SetMedalForLevel();
            // The bulb shrinks to 0.7 and flies to a fixed spot over 1 s, and the one-second wait
            // lets it land before the sound and the hint count update.
            HOTween.To(bulb.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 0.7f));
            HOTween.To(bulb.transform, 1f, new TweenParms().Prop("localPosition", new Vector3(1.15f, 4.35f, bulb.transform.localPosition.z)));
           
            yield return new WaitForSeconds(1);
            

            SoundManager.Instance.PlaySound(SoundType.HintPlus);

            MainController.Instance.UpdateHintsCount();
            // The hint button grows by 1.2 and then shrinks back to the size it had before.
            Vector3 hintScale = MainController.Instance.hintButton.localScale;
            HOTween.To(MainController.Instance.hintButton.transform, 0.3f, new TweenParms().Prop("localScale", hintScale * 1.2f).Ease(EaseType.EaseOutBack));
            yield return new WaitForSeconds(0.3f);
            HOTween.To(MainController.Instance.hintButton.transform, 0.5f, new TweenParms().Prop("localScale", hintScale));
        }
    }

    /// <summary>
    /// Each star launches only once: a zero x scale means it has not yet been shown, and the tween
    /// scales it to 1, so later calls during counting skip it and don't replay the sound. The stars
    /// land 0.6 apart at x -0.6, 0 and 0.6.
    /// </summary>
    public void UpdateStars(float perc)
    {
        float scale = 1;
        float yPos = 1.4f;
        float xDir = 0.6f;
        float xPos = -0.6f;
        float time = 0.5f;
        if (perc >= percents[0])
        {
            if (stars[0].localScale.x == 0)
            {
                SoundManager.Instance.PlaySound(SoundType.Star);
                HOTween.To(stars[0].transform, time, new TweenParms().Prop("localPosition", new Vector3(xPos, yPos, -1.2f)).Ease(EaseType.EaseOutCubic));
                HOTween.To(stars[0].transform, time, "localScale", new Vector3(scale, scale, 1));
            }
        }
        if (perc >= percents[1])
        {
            if (stars[1].localScale.x == 0)
            {
                SoundManager.Instance.PlaySound(SoundType.Star);
                HOTween.To(stars[1].transform, time, new TweenParms().Prop("localPosition", new Vector3(xPos + xDir, yPos, -1.2f)).Ease(EaseType.EaseOutCubic));
                HOTween.To(stars[1].transform, time, "localScale", new Vector3(scale, scale, 1));
            }
        }
        if (perc >= percents[2])
        {
            if (stars[2].localScale.x == 0)
            {
                SoundManager.Instance.PlaySound(SoundType.Star);
                HOTween.To(stars[2].transform, time, new TweenParms().Prop("localPosition", new Vector3(xPos + 2 * xDir, yPos, -1.3f)).Ease(EaseType.EaseOutCubic));
                HOTween.To(stars[2].transform, time, "localScale", new Vector3(scale, scale, 1));
            }
        }
    }

    /// <summary>
    /// a is public so HOTween can tween it by name. ShowStarPlaces tweens it to 0.7 over 2 s and
    /// copies it into the alpha of every star place on each fixed update until it reaches 0.7.
    /// </summary>
    [HideInInspector] public float a;

    private IEnumerator ShowStarPlaces()
    {
        HOTween.To(this, 2, "a", 0.7f);
        while (a < 0.7f)
        {
            yield return new WaitForFixedUpdate();
            foreach (var place in starsPlaces)
            {
                place.color = new Color(place.color.r, place.color.g, place.color.b, a);
            }
        }

        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// thresholds needs at least three entries in ascending order, since colours, marks and stars
    /// index 0 to 2.
    /// </summary>
    public void UpdateResult(int percent, int[] thresholds)
    {
        StartCoroutine(GetResult(percent, thresholds));
    }


    #endregion

}
