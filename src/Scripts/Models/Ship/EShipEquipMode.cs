/// <summary>
/// Two equip modes: Consumables is zero and the default, Perks is 1.
/// </summary>
public enum EShipEquipMode
{
	Consumables = 0,
	Perks
}
