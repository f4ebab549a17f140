/// <summary>
/// Fade direction, In or Out; Count gives the number of directions.
/// </summary>
public enum EFade
{
	In = 0,
	Out,
	Count
}
