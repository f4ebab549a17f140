/// <summary>
/// Music fade speeds in five steps, from very fast to very slow.
/// </summary>
public enum EMusicFadeTime
{
	VeryFast = 0,
	Fast,
	Normal,
	Slow,
	VerySlow
}
