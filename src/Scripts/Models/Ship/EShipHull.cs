/// <summary>
/// Ship hulls Rusty (0) through Overlord (9); Max is 10, their count.
/// </summary>
public enum EShipHull
{
	Rusty = 0,
	Aries,
	Leo,
	Pisces,
	Sagittarius,
	Taurus,
	Ghost,
	Glider,
	Regent,
	Overlord,
	Max
}
