/*
 * Holds level data set in the inspector; Button's GoToNextLevel uses properties.Count as the total
 * number of levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPrefs : MonoBehaviour {
	public List<PictureProperty> properties;
    public List<int> worldsStarsNeeded;
}
