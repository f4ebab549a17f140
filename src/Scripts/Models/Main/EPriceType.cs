/// <summary>
/// Price kinds Orbs 0, Cubes 1, IAP 2; Gold equals Orbs, 0.
/// </summary>
public enum EPriceType
{
	Orbs = 0,
	Cubes,
	IAP,
	Gold = Orbs
}
