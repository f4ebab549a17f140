/// <summary>
/// Three level lanes ending in Count, with Rand after it for a random lane.
/// </summary>
public enum ELevelPath
{
	Left = 0,
	Middle,
	Right,
	Count,
	Rand
}
