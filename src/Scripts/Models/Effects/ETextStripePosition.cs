/// <summary>
/// Eighteen stripe places, numbered 0 to 17 in declared order; Top, at zero, is what an unset value
/// holds.
/// </summary>
public enum ETextStripePosition
{
	Top = 0,
	Center,
	Bottom,
	MaxLives,
	MissionStripe1,
	MissionStripe2,
	MissionStripe3,
	FinalOrbsCollectedCounter,
	FinalOrbsCollectedTitle,
	FinalOrbsTotalCounter,
	FinalOrbsTotalTitle,
	ScreenTop1,
	ScreenTop2,
	ScreenTop3,
	ScreenBottom1,
	ScreenBottom2Left,
	ScreenBottom2Center,
	ScreenBottom2Right
}
