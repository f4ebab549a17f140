/// <summary>
/// Icons a floating label can show; Invalid at zero means none.
/// </summary>
public enum EFloatingIcon
{
	Invalid = 0,
	Cube,
	Orb,
	Life,
	Score
}
