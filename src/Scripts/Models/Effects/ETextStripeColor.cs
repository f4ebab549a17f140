/// <summary>
/// Five stripe colours, numbered 0 to 4 in order; an unset value is Blue.
/// </summary>
public enum ETextStripeColor
{
	Blue = 0,
	Empty,
	HalfBlue,
	SolidBlue,
	White
}
