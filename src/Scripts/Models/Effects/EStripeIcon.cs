/// <summary>
/// Stripe icons None (0) through Train (12); Max is 13, their count.
/// </summary>
public enum EStripeIcon
{
	None = 0,
	Orb,
	Bomb,
	Boost,
	Drone,
	Magnet,
	Multiplier,
	Shield,
	Car,
	Chaser,
	Copter,
	Interceptor,
	Train,
	Max
}
