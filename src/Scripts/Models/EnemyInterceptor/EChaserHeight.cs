/// <summary>
/// Heights a chaser can occupy: top, middle or bottom.
/// </summary>
public enum EChaserHeight
{
	Top = 0,
	Middle,
	Bottom
}
