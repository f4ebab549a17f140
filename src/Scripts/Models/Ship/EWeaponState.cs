/// <summary>
/// Four weapon states, numbered 0 to 3; Idle, at zero, is the default value.
/// </summary>
public enum EWeaponState
{
	Idle = 0,
	Targeting,
	LockedOn,
	WaitToTarget
}
