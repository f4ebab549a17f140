/// <summary>
/// Three screen effects, numbered 0 to 2; BoosterActivation, at zero, is the default value.
/// </summary>
public enum EScreenEffect
{
	BoosterActivation = 0,
	RiskyDodge,
	Shield
}
