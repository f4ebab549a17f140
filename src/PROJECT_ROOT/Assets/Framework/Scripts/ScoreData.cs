// One score rule of the Tuner: the score an obstacle type gives for a score type.
public struct ScoreData
{
    /// <summary>
    /// This is a value type, so changing a copy leaves the Tuner's rule unchanged.
    /// </summary>
    public EObstacleType obstacleType;
    public EScoreType scoreType;
    public int score;
    public bool firstPiece;
    public bool backObstacle;
}
