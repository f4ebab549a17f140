/// <summary>
/// Four train parts, numbered 0 to 3 in declared order; Engine is the default.
/// </summary>
public enum ETrainPart
{
	Engine = 0,
	FirstCargo,
	OtherCargo,
	LastCargo
}
