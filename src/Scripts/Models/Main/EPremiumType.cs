/// <summary>
/// Four premium kinds, 0 to 3; Cubes, at zero, is the default and the kind BillingStore gives its
/// packs.
/// </summary>
public enum EPremiumType
{
	Cubes = 0,
	ExtraLife,
	FullLives,
	Orbs
}
