// One area of AreaData: the player's level must reach requiredLevel before the area opens (MenuAreaSelection).
public struct GameArea
{
    public int areaIndex;
    public int requiredLevel;
    public float colorOffset;
    /// <summary>
    /// colorOffset and speedMultiplier are per-area values, kept as AreaData gives them.
    /// </summary>
    public float speedMultiplier;
    public string nameTid;
}
