/// <summary>
/// Pop-up visibility states, including the two transition phases.
/// </summary>
public enum EPopUpState
{
	Hidden = 0,
	Visible,
	MovingIn,
	MovingOut
}
