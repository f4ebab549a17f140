/// <summary>
/// Colour roles in the game palette, including tunnel and two text colours.
/// </summary>
public enum EGameColor
{
	Background = 0,
	Foreground,
	Structure,
	Effect,
	Tunnel,
	Text1,
	Text2
}
