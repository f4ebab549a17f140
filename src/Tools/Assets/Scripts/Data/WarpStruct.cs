// One warp of WarpData: the level it warps to and its price.
public struct WarpStruct
{
    /// <summary>
    /// This is a value type, so each copy taken from WarpData is independent.
    /// </summary>
    public int level;
    public EPriceType priceType;
    public int priceValue;
}
