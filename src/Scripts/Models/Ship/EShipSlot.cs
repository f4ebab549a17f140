/// <summary>
/// Ship slots Weapon (0) through Shield (7); Max is 8, and Unknown, 9, lies past it.
/// </summary>
public enum EShipSlot
{
	Weapon = 0,
	Dodge,
	Bomb,
	Boost,
	Drone,
	Magnet,
	Multiplier,
	Shield,
	Max,
	Unknown
}
