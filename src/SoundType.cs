/// <summary>
/// Named sound effects for clicks, pop-ups, results and hints, plus None and Empty values.
/// </summary>
public enum SoundType
{
	SimpleClickOn,
	SimpleClickOff,
	Drop,
	PopUp,
	Star,
	Percent,
	Win,
	Lose,
	SelectLevel,
	ResetColor,
	Accept,
	ClickClose,
	ClickNavigation,
	Start,
	None,
	HintPlus,
	Empty,
}
