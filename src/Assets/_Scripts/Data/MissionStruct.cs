// One mission row of MissionData: the ranges MissionManager draws a Mission's count and reward from.
public struct MissionStruct
{
	public EMissionType type;
	public EMissionTarget target;
	/// <summary>
	/// Each min pairs with the max below it: first the count range, then the reward range.
	/// </summary>
	public int countMin;
	public int countMax;
	public int rewardMin;
	public int rewardMax;
}
