/// <summary>
/// Which distance a marker shows: player, closest or best; zero invalid.
/// </summary>
public enum EDistanceType
{
	Invalid = 0,
	Player,
	Closest,
	Best
}
