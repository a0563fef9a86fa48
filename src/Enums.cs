/// <summary>
/// Enumerations shared by the game: red, green and blue colour channels, kinds of pop-up page,
/// kinds of button, and the operations a button can request.
/// </summary>
public enum ColorType
{
	Red,
	Green,
	Blue,
}

public enum PageType
{
	BuyTip,
	Tip,
	UseTip,
	RateGame,
	Info,
	RemoveAds,
	R3D,
}

public enum buttonTypes
{
	Picture,
	Else,
	usual,
}

public enum operationType
{
	GoToMap,
	GoToMenu,
	GoToNextLevel,
	Restart,
	Rate,
	Leaderboard,
	Settings,
	StartLevel,
	Apply,
	Share,
	ResetColor,
	Tip,
	NextWorld,
	PrevWorld,
	ChangePart,
	UseTip,
	UseTipR,
	UseTipG,
	UseTipB,
	BuyTip,
	Purchase,
	ClosePopUp,
	RateLater,
	Music,
	Sound,
	Info,
	Exit,
	RemoveAdsMenu,
	RemoveAds,
	BuyTipS,
	BuyTipM,
	BuyTipL,
	GoTo3D,
	AddR,
	AddG,
	AddB,
	No,
	Never,
}
