/// <summary>
/// Four launch states, numbered 0 to 3 in order; Preparation is the default.
/// </summary>
public enum EShipLaunchState
{
	Preparation = 0,
	Wait,
	Launch,
	Finished
}
