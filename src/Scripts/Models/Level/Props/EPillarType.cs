/// <summary>
/// Pillar piece positions: first, center, left, right and last.
/// </summary>
public enum EPillarType
{
	First = 0,
	Center,
	Left,
	Right,
	Last
}
