/// <summary>
/// Steps of a debug control action: start, ongoing process, end.
/// </summary>
public enum EDebugControlsLogic
{
	Start = 0,
	Process,
	End
}
