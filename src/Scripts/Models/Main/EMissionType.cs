/// <summary>
/// Mission kinds such as kill, collect, dodge and distance; Count ends the list.
/// </summary>
public enum EMissionType
{
	Kill = 0,
	Collect,
	NoUse,
	Dodge,
	Distance,
	NoCollect,
	Use,
	Count
}
