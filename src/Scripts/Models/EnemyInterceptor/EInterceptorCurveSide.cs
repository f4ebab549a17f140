/// <summary>
/// Side toward which an interceptor's curve bends: left or right.
/// </summary>
public enum EInterceptorCurveSide
{
	Left = 0,
	Right
}
