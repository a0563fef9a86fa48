/*
 * Runs step-by-step tutorial prompts driven by player actions. StartTutorial picks the Main
 * tutorial if it is not yet passed; otherwise it picks TwoColors if that is not passed and the
 * painted picture has more than one part. It then resets every flag to false and shows the first
 * text. Other code reports actions through SetFlag. Update moves to the next text once the current
 * text's flagToOff flag is set, and on the Win flag records the tutorial as passed and destroys
 * this object.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public enum TutorialFlagType
{
	Clicked,
	PushedStart,
	PushedPlus,
	PushedReset,
	PushedAccept,
	PushedChangePart,
	Win,
	Swipe,
}

public enum TutorialType
{
	None,
	Main,
	TwoColors,
}

[System.Serializable]
public class TutorialProp
{
	public TutorialText[] texts;
	public TutorialType tutType;
}

[System.Serializable]
public class TutorialText
{
	public string text;
	public GameObject arrows;
	public TutorialFlagType flagToOff;
	public bool upText;
}

public class Tutorial : MonoBehaviour
{
	public TutorialProp[] tutProps;
	public TextMesh text1, text2;
	public Button[] buttons;

	/// <summary>
	/// Null means no tutorial is running, and TutorialNow then reports None.
	/// </summary>
	private TutorialProp currentTutorialProp = null;
	private int currentTextNum = 0;

	/// <summary>
	/// Empty until StartTutorial fills it, and the indexer throws on a missing key, so SetFlag must
	/// not be called before StartTutorial.
	/// </summary>
	private Dictionary<TutorialFlagType, bool> flags = new Dictionary<TutorialFlagType, bool>();

	public static Tutorial Instance;

	private void Awake()
	{
		Instance = this;
	}

	public TutorialType TutorialNow()
	{
		return (currentTutorialProp != null ? currentTutorialProp.tutType : TutorialType.None);
	}

	public void StartTutorial()
	{
		if (!SaveManager.IsTutorialPassed(TutorialType.Main))
		{
			currentTutorialProp = tutProps[0];
		}
		else
		{
			if (!SaveManager.IsTutorialPassed(TutorialType.TwoColors))
			{
				if (FindObjectOfType<MainController>().paintedPicture.pictures.Length > 1)
				{
					currentTutorialProp = tutProps[1];
				}
			}
		}
		FillDictionary();
		if (currentTutorialProp != null)
		{
			NextText();
		}
	}

	private void Update()
	{
		// Skips every check until FillDictionary has run, since reading an absent key would throw.
		if (flags.Count < 2)
		{
			return;
		}
		if (currentTutorialProp != null && currentTextNum < currentTutorialProp.texts.Length)
		{
			CheckNextStep();
		}
		CheckWin();
	}

	private void CheckWin()
	{
		// Win only ends a running tutorial; with none chosen, the flag is ignored.
		if (flags[TutorialFlagType.Win] && currentTutorialProp != null)
		{
			SaveManager.SetTutorialPassed(currentTutorialProp.tutType);
			Destroy(gameObject);
		}
	}

	public void SetFlag(TutorialFlagType flag)
	{
		// Side effects run only the first time a flag is raised; later calls just keep it true.
		if (!flags[flag])
		{
			AfterFlagAction(flag);
		}
		flags[flag] = true;
	}

	private void AfterFlagAction(TutorialFlagType flag)
	{
		if (flag == TutorialFlagType.PushedStart && TutorialNow() == TutorialType.Main)
		{
			// After Start in the Main tutorial, these tweens slide buttons[2] left and the parent
			// of buttons[3] right, each by 1.2 units over half a second.
			HOTween.To(buttons[2].transform, 0.5f, "localPosition", buttons[2].transform.localPosition + new Vector3(-1.2f, 0, 0));
			HOTween.To(buttons[3].transform.parent, 0.5f, "localPosition", buttons[3].transform.parent.localPosition + new Vector3(1.2f, 0, 0));
		}
		if (flag == TutorialFlagType.PushedPlus && TutorialNow() == TutorialType.Main)
		{
			buttons[0].Appear(true);
			buttons[1].Appear(true);
		}
		else if (flag == TutorialFlagType.PushedChangePart && TutorialNow() == TutorialType.TwoColors)
		{
			FindObjectOfType<MainController>().ShowPlusButtons(true);
		}
	}

	private void FillDictionary()
	{
		flags.Clear();
		foreach (TutorialFlagType flag in System.Enum.GetValues(typeof(TutorialFlagType)))
		{
			flags.Add(flag, false);
		}
	}

	private void CheckNextStep()
	{
		if (flags[currentTutorialProp.texts[currentTextNum].flagToOff])
		{
			// Clicked is cleared on each advance, so a step waiting on Clicked needs a fresh click
			// and not one made earlier.
			flags[TutorialFlagType.Clicked] = false;
			if (currentTutorialProp.texts[currentTextNum].arrows != null)
			{
				currentTutorialProp.texts[currentTextNum].arrows.SetActive(false);
			}
			currentTextNum++;
			NextText();
		}
	}

	private void NextText()
	{
		text1.text = string.Empty;
		text2.text = string.Empty;
		// After the last step the index equals the array length, so both text meshes stay blank.
		if (currentTextNum < currentTutorialProp.texts.Length)
		{
			// upText picks the upper mesh for the text and clears the other one.
			text1.text = (currentTutorialProp.texts[currentTextNum].upText) ? currentTutorialProp.texts[currentTextNum].text : string.Empty;
			text2.text = (!currentTutorialProp.texts[currentTextNum].upText) ? currentTutorialProp.texts[currentTextNum].text : string.Empty;
			if (currentTutorialProp.texts[currentTextNum].arrows != null)
			{
				currentTutorialProp.texts[currentTextNum].arrows.SetActive(true);
			}
		}
	}
}
