/// <summary>
/// Scene kinds: Invalid is 0, then Menus, InGame and Credits as 1 to 3.
/// </summary>
public enum ESceneType
{
	Invalid = 0,
	Menus,
	InGame,
	Credits
}
