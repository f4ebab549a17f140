/// <summary>
/// Level dust modes: normal, black or white warp, game over, overdrive.
/// </summary>
public enum ELevelDustMode
{
	Normal = 0,
	BlackWarp,
	WhiteWarp,
	GameOver,
	Overdrive
}
