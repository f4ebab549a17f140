/// <summary>
/// A single owner, Player, at zero, which is also the default value.
/// </summary>
public enum EShipOwner
{
	Player = 0
}
