/// <summary>
/// Blinking text positions; Center is the only one.
/// </summary>
public enum EBlinkingTextPos
{
	Center = 0
}
