/// <summary>
/// Background object kinds ending in Count, plus an asteroid-or-crystal category enum.
/// </summary>
public enum EBackgroundObject
{
	BigAsteroid1 = 0,
	BigAsteroid2,
	BigAsteroid3,
	Datablock1,
	Datablock2,
	Datablock3,
	Count
}

public enum EBackgroundObjectType
{
	Asteroid = 0,
	Crystal
}
