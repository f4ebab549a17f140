/// <summary>
/// Named font size presets, from generic sizes to screen-specific ones.
/// </summary>
public enum EFontSize
{
	Tiny = 0,
	Medium,
	Large,
	Huge,
	Small,
	DailyReward,
	CreditsTitle,
	Boosters,
	UnPauseCountDown,
	HighscorePost
}
