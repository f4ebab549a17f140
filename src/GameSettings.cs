using UnityEngine;

/// <summary>
/// Static tuning values shared by gameplay code. The device flags read Application.platform once,
/// when the class is first used.
/// </summary>
public class GameSettings
{
	#region MEMBERS

	// Device specifics
	public static bool AndroidDevice = Application.platform == RuntimePlatform.Android;
	public static bool IPhoneDevice = Application.platform == RuntimePlatform.IPhonePlayer;
	public static bool WindowsPhoneDevice = Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.MetroPlayerARM;
	
	/// <summary>
	/// Static initializers run top to bottom, so this must stay below the three flags it combines.
	/// Placed above them, it would read false for all three.
	/// </summary>
	public static bool MobileDevice = AndroidDevice || IPhoneDevice || WindowsPhoneDevice;
		
	// Min device tilt for a normal strafe
	public const float MinDeviceTilt = 0.0f;

	// Min device tilt for a full strafe over angle time (performing a straight line)
	public const float MinDeviceTiltToStrafeAngle = 0.15f;
	
	// Min global Screen Border
	public const float ScreenBorder						= 10f;
	
	// Main menu speed for asteroids going past menus
	public const float MainMenuScrollingSpeed			= 20f;
	
	// Scene Depth for top objects
	public const float SceneDepthTop					= 15f;
	
	// Scene Depth for middle objects
	public const float SceneDepthMiddle					= 0f;
	
	// Camera pan in time for a level change
	public const float CameraPanInTimeLevelChange		= 0.5f;
	/// <summary>
	/// Vector3 cannot be const, so this and CameraPanOutLevelChange are mutable statics. A write
	/// anywhere changes the value for every later reader.
	/// </summary>
	public static Vector3 CameraPanInLevelChange		= new Vector3 (0, -13f, 33f);

	// Camera pan out time for a level change
	public const float CameraPanOutTimeLevelChange		= 0.75f;
	public static Vector3 CameraPanOutLevelChange		= new Vector3 (0, 1.5f, -18);
	
	// Camera pan reset position time
	public const float CameraPanResetTime				= 2f;
	
	// Background asteroid rotation max
	public const float BackgroundAsteroidRotationMax	= 10f;
	
	// Background crystal rotation max
	public const float BackgroundCrystalRotationMax		= 5f;
	
	// Background asteroid random scale
	public const float BackgroundAsteroidScaleMin		= 0.25f;
	/// <summary>
	/// Paired with the Min above it. Keep Max at or above Min so the pair stays a valid range, as
	/// with the other Min/Max pairs here.
	/// </summary>
	public const float BackgroundAsteroidScaleMax		= 0.4f;
	
	// Background crystal random scale
	public const float BackgroundCrystalScaleMin		= 0.16f;
	public const float BackgroundCrystalScaleMax		= 0.20f;
	
	// Background asteroid spawning timer
	public const float BackgroundAsteroidTimeMin		= 0.25f;
	public const float BackgroundAsteroidTimeMax		= 0.5f;
	
	// Background crystal spawning timer
	public const float BackgroundCrystalTimeMin			= 3.0f;
	public const float BackgroundCrystalTimeMax			= 6.0f;
	
	#region COMMON WORLD OPTIONS

	// Structure options for tunnel pieces and start / end
	public const int TunnelPiecesRepeatMin				= 4;
	/// <summary>
	/// Integer bounds, unlike the float pairs around them. Keep each Max at or above its Min,
	/// including the structure distance pair below.
	/// </summary>
	public const int TunnelPiecesRepeatMax				= 10;
	public const float StructureEndZ					= -500f;
	public const int DistanceToNextStructureMin			= 400;
	public const int DistanceToNextStructureMax			= 600;
	public const float StructureRotationMax				= 3.5f;

	#endregion
	
	#region PLAYER SHIP OPTIONS

	// Player tilt and speed for strafe
	public const float PlayerTiltVelocityMax			= 0.7f;
	public const float PlayerTiltSpeed					= 250f;
		
	// Player strafe angle time change
	public const float PlayerStrafeAngleTime			= 1.5f;

	// Player staighten angle time change
	public const float PlayerStraightenAngleTime		= 2.0f;

	// Ship rotate on Y axis time change
	public const float ShipRotateYTime					= 2.0f;
	#endregion
	
	#region WEAPON OPTIONS
		
	public const float CuttingLaserShootTime			= 0.30f;
		
	#endregion

	#region DRONE POSITIONING

	public const float WeaponDronePosX					= 3f;
	public const float WeaponDronePosY					= 2.8f;
	public const float WeaponDronePosZ					= 1.809f;

	#endregion
	
	// Android dots per inch
	public static int AndroidDPI						= 0;

	// Android RAM limit to enable Async
	public static int RAM_LIMIT_TO_ENABLE_ASYNC			= 512;
	
	#endregion
}
