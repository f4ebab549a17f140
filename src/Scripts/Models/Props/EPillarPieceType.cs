/// <summary>
/// Which half of a pillar a piece is: left or right.
/// </summary>
public enum EPillarPieceType
{
	Left = 0,
	Right
}
