/// <summary>
/// Beat tracks: in-game music or credits music.
/// </summary>
public enum EBeatType
{
	InGame = 0,
	Credits
}
