/// <summary>
/// Eight transition states, 0 to 7; the type's default value is Visible, while the member named
/// Default is 7.
/// </summary>
public enum ETransitionState
{
	Visible = 0,
	Hidden,
	MovingIn,
	MovingOut,
	ZoomIn,
	ZoomOut,
	IsShowing,
	Default
}
