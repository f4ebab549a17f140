/// <summary>
/// Material colour roles: foreground, background and structure.
/// </summary>
public enum EMaterialColor
{
	Foreground = 0,
	Background,
	Structure
}
