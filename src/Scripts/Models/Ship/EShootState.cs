/// <summary>
/// Five shoot states, numbered 0 to 4; Waiting, at zero, is the default value.
/// </summary>
public enum EShootState
{
	Waiting = 0,
	Shooting,
	CoolDownAction,
	CoolDownPause,
	OverDrivePause
}
