/// <summary>
/// Two colours: White is zero and the default value, Golden is 1.
/// </summary>
public enum TextColor
{
	White = 0,
	Golden
}
