// One resurrect option of ResurrectData: its price, and whether the price was given as a percentage.
public struct ResurrectStruct
{
	/// <summary>
	/// This is read with priceValue: a percentage when set, a plain amount otherwise.
	/// </summary>
	public bool percentage;
	public EPriceType priceType;
	public int priceValue;
}
