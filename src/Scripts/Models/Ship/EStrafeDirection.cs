/// <summary>
/// Three directions: None is zero and the default, Left 1, Right 2.
/// </summary>
public enum EStrafeDirection
{
	None = 0,
	Left,
	Right
}
