/// <summary>
/// Three phases: None is zero and the default, OrbField 1, HazardZone 2.
/// </summary>
public enum EZonePhase
{
	None = 0,
	OrbField,
	HazardZone
}
