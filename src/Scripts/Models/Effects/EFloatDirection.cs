/// <summary>
/// Vertical direction a floating element drifts: up or down.
/// </summary>
public enum EFloatDirection
{
	Up = 0,
	Down
}
