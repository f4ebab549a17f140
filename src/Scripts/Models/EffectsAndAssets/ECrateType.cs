/// <summary>
/// Crate reward kinds, orb or cube; Max equals their count, two.
/// </summary>
public enum ECrateType
{
	Orb = 0,
	Cube,
	Max
}
