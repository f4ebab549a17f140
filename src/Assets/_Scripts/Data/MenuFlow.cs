// One menu of MenuFlowData: the menu reached from source in each direction, indexed by (int)EMenuDirection.
public struct MenuFlow
{
	public EMenuType source;
	public EMenuType[] targets;
}
