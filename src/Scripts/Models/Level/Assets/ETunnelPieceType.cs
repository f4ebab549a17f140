/// <summary>
/// Three piece types, numbered 0 to 2; Floor, at zero, is the default value.
/// </summary>
public enum ETunnelPieceType
{
	Floor = 0,
	Wall,
	PathMarker
}
