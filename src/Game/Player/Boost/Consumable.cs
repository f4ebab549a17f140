/// <summary>
/// Data record pairing a consumable kind with its currency type and price, all freely settable.
/// </summary>
public class Consumable
{
	EConsumableType m_ItemType;
	EPriceType m_PriceType;
	int m_Price;
	
	public EConsumableType ItemType { get { return m_ItemType; } set { m_ItemType = value; } }
	public EPriceType PriceType { get { return m_PriceType; } set { m_PriceType = value; } }
	public int Price { get { return m_Price; } set { m_Price = value; } }
}
