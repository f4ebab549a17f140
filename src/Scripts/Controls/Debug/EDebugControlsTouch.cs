/// <summary>
/// Touch phases used by debug controls: press, drag, release.
/// </summary>
public enum EDebugControlsTouch
{
	Down = 0,
	Move,
	Release
}
