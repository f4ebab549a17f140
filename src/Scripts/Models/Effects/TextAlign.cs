/// <summary>
/// Four alignments, numbered 0 to 3; Left, at zero, is the default value.
/// </summary>
public enum TextAlign
{
	Left = 0,
	Center,
	Right,
	ScreenCenter
}
