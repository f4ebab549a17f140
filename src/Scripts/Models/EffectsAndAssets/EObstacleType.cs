/// <summary>
/// Obstacle and enemy kinds in a level; Invalid at zero means none.
/// </summary>
public enum EObstacleType
{
	Invalid = 0,
	Car,
	Copter,
	Train,
	Interceptor,
	Chaser,
	Pillar,
	RoadBlock,
	Orb,
	Pickup,
	LevelReward,
	Crate,
	CopterThief
}
