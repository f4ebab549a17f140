/// <summary>
/// Selectable characters; Senpai is the only value, numbered zero.
/// </summary>
public enum ECharacter
{
	Senpai = 0
}
