/// <summary>
/// Side toward which the intro camera pan moves: left or right.
/// </summary>
public enum EIntroPanSide
{
	Left = 0,
	Right
}
