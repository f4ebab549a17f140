/// <summary>
/// Level depth layers; Count equals the three layers listed before it.
/// </summary>
public enum ELevelDepth
{
	TopLayer = 0,
	MiddleLayer,
	Closest,
	Count
}
