/// <summary>
/// What a fader acts on: a 3D model or an image.
/// </summary>
public enum EFaderObjectType
{
	Model = 0,
	Image
}
