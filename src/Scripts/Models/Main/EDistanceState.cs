/// <summary>
/// States of a distance marker: invalid, active or sparkling.
/// </summary>
public enum EDistanceState
{
	Invalid = 0,
	Active,
	Sparkling
}
