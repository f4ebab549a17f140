/// <summary>
/// Weapon slots Left 0, Right 1, Top 2; Count, 3, is their number.
/// </summary>
public enum EWeaponSlot
{
	Left = 0,
	Right,
	Top,
	Count
}
