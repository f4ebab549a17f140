/// <summary>
/// Kinds of floating feedback: gains, losses, crate rewards and big scores.
/// </summary>
public enum EFloaterType
{
	AddOrb = 0,
	AddCube,
	AddLife,
	RemoveOrb,
	RemoveCube,
	CrateOrb,
	CrateCube,
	BigScore
}
