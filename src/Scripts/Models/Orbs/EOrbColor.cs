/// <summary>
/// Orb colours blue, green and red; Max equals three.
/// </summary>
public enum EOrbColor
{
	Blue = 0,
	Green,
	Red,
	Max
}
