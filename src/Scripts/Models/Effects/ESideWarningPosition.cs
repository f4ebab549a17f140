/// <summary>
/// Two side-warning positions: Left is 0 and Right is 1.
/// </summary>
public enum ESideWarningPosition
{
	Left = 0,
	Right
}
