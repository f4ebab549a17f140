/// <summary>
/// Horizontal alignment choices for a counter: centre, left or right.
/// </summary>
public enum ECounterAlignment
{
	Center = 0,
	Left,
	Right
}
