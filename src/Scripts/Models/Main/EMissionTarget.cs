/// <summary>
/// Targets a mission can refer to, from enemy kinds to orbs and the player.
/// </summary>
public enum EMissionTarget
{
	Copter = 0,
	Car,
	Chaser,
	Interceptor,
	Train,
	Powerup,
	Orb,
	Player
}
