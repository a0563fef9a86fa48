/*
 * Level-select button that shows its level number and star sprite. A level with no stars is locked
 * unless its previous level has stars or it is level 1; locking shows the pressed sprite and turns
 * off the CircleCollider2D. A click stores the level in SaveManager.currentLevel and goes to scene
 * 3.
 */
using UnityEngine;

public class LevelButton : Button {
    public SpriteRenderer starsPic;
    public LevelPrefs prefs;
	private int levelNum;
	public TextMesh levelNumText;
    public Sprite[] starsSprites;

	public void UpdateLevel(int index)
    {
		levelNum = index;
		levelNumText.text = index.ToString();
        Application.targetFrameRate = 60;
        int starsNum = SaveManager.GetStars(index);
        if(starsNum>0)
            starsPic.sprite = starsSprites[starsNum];
        else
            if(starsNum.Equals(0)&&SaveManager.GetStars(index-1)>0|| index == 1)
            {

            }
            else
            {
                srToChange.sprite = spriteOn;
                GetComponent<CircleCollider2D>().enabled=false;
            }
    }
	
	public override void ButtonAction(){
        SaveManager.currentLevel = levelNum;
		ShadowManager.Instance.GoToLevel(3);
	}
}
