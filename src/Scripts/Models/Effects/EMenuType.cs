/// <summary>
/// Menu screens; Invalid at zero marks no menu.
/// </summary>
public enum EMenuType
{
	Invalid = 0,
	Play,
	Main,
	Options,
	ScoreBoardMain,
	ScoreBoardFriends,
	AreaSelection
}
