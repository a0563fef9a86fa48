/*
 * Level picture data: coloured parts, star thresholds, difficulty and name.
 */
using UnityEngine;

public class PictureProperty : MonoBehaviour 
{
    public SpriteRenderer[] pictures;
    public int[] percents;
    public int difficultScore;
    public string levelName;    
}
