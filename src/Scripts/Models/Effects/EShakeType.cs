/// <summary>
/// Named shake kinds: Invalid is 0, the other eight follow from 1.
/// </summary>
public enum EShakeType
{
	Invalid = 0,
	Explosion,
	KaikuDefault,
	KaikuIntroEnter,
	PlayerBomb,
	PlayerExplosion,
	PlayerShoot,
	TrainPassing,
	WarpStop
}
