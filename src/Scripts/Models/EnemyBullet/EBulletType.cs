/// <summary>
/// Bullet kinds: plasma shots and top drone shots.
/// </summary>
public enum EBulletType
{
	Plasma = 0,
	TopDrone
}
