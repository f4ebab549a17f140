/// <summary>
/// Three road block types: Center is zero and the default, Left 1, Right 2.
/// </summary>
public enum ERoadBlockType
{
	Center = 0,
	Left,
	Right
}
