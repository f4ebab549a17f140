/// <summary>
/// Queen enemy behaviour states: intro hover and swoop, front and back swoops, waiting.
/// </summary>
public enum EKaikuQueenState
{
	IntroHovering,
	IntroSwoop,
	OpenFieldFrontSwoopCenter,
	OpenFieldFrontSwoopLeft,
	OpenFieldFrontSwoopRight,
	OpenFieldBackSwoopCenter,
	OpenFieldBackSwoopLeft,
	OpenFieldBackSwoopRight,
	WaitingFront,
	WaitingBack
}
