/// <summary>
/// Five structure types, numbered 0 to 4; CenterStructure is zero and the default.
/// </summary>
public enum EStructureType
{
	CenterStructure = 0,
	LeftSideStructure,
	RightSideStructure,
	SideStructure,
	SideStructureRotating
}
