/// <summary>
/// Two members: FloorTrain1 is zero and the default, FloowConnector is 1.
/// </summary>
public enum ETunnelPieceName
{
	FloorTrain1 = 0,
	FloowConnector
}
