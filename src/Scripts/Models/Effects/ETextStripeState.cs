/// <summary>
/// Four stripe states, numbered 0 to 3; zero, the default value, is Hidden.
/// </summary>
public enum ETextStripeState
{
	Hidden = 0,
	FadeIn,
	Visible,
	FadeOut
}
