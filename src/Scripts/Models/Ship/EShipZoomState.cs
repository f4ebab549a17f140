/// <summary>
/// Six zoom states, numbered 0 to 5; Normal, at zero, is the default value.
/// </summary>
public enum EShipZoomState
{
	Normal = 0,
	CloseUp,
	PerkScreen,
	LaunchClose,
	LaunchFar,
	Wait
}
