// A mission drawn by MissionManager from a MissionStruct: what to do, how many times, and the orbs it pays.
public struct Mission
{
	public EMissionType type;
	public EMissionTarget target;
	public EConsumableType powerUp;
	public int count;
	public int reward;
}
