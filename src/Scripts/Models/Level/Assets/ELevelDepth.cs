public enum ELevelDepth
{
	TopLayer = 0,
	MiddleLayer,
	Count
}
