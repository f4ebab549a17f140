/// <summary>
/// Three interceptor lanes ending in Count, followed by Free and Taken slot states.
/// </summary>
public enum EInterceptorPosition
{
	Left = 0,
	Middle,
	Right,
	Count,
	Free,
	Taken
}
