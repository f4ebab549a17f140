/// <summary>
/// Premium item data; StringValue returns Value formatted as text.
/// </summary>
public struct Premium
{
	public string Name;
	public string Description;
	public int Cost;
	public int Level;
	public int Value;

	public string StringValue
	{
		get{ return Value.ToString(); }
	}
}
