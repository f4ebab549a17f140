/// <summary>
/// Three stripe sizes, numbered 0 to 2; an unset value is Small.
/// </summary>
public enum ETextStripeSize
{
	Small = 0,
	Normal,
	Big
}
