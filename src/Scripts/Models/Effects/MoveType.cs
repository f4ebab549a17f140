/// <summary>
/// A single member, TypeTime at zero, so an unset MoveType equals TypeTime.
/// </summary>
public enum MoveType
{
	TypeTime = 0
}
