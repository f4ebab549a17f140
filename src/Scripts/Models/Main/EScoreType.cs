/// <summary>
/// Four score types, numbered 0 to 3; Collect, at zero, is the default value.
/// </summary>
public enum EScoreType
{
	Collect = 0,
	Destroy,
	DestroyFull,
	Evade
}
