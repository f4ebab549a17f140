/// <summary>
/// Consumable item kinds; Max equals the count of six real kinds.
/// </summary>
public enum EConsumableType
{
	Bomb = 0,
	Boost,
	Drone,
	Magnet,
	Multiplier,
	Shield,
	Max
}
