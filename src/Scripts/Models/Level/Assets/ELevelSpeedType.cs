/// <summary>
/// Reasons the level speed changes: intro or tutorial breaks, next level, warp, promo.
/// </summary>
public enum ELevelSpeedType
{
	IntroBreak = 0,
	TutorialBreak,
	NextLevel,
	Warp,
	PromoSpeed
}
