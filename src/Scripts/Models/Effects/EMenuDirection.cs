/// <summary>
/// Menu navigation directions; Count equals the four real directions.
/// </summary>
public enum EMenuDirection
{
	Up = 0,
	Down,
	Left,
	Right,
	Count
}
