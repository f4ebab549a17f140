/// <summary>
/// Nine speed shifts, numbered 0 to 8; None, at zero, is the default value.
/// </summary>
public enum ESpeedShift
{
	None = 0,
	BigScoreKill,
	BoosterActivation,
	PlayerExplosion,
	RiskyDodge,
	ShieldLevelMusicDown,
	ShieldLevelMusicUp,
	TutorialSlowDown,
	TutorialSpeedUp
}
