/// <summary>
/// Weapon types Plasma 0 and Laser 1; Max, 2, is their count.
/// </summary>
public enum EWeaponType
{
	Plasma = 0,
	Laser,
	Max
}
