/*
 * Moves a car obstacle along inspector curves chosen from its depth layer and path, turning it to
 * face its direction of travel, and handles its pass-by sound, removal and explosion. These are
 * overrides of ObstacleScript hooks: Activate arms the pass-by sound, SetStartingPosition and
 * SetCurves pick the offset and curves, and Update checks depth each frame after the base update
 * succeeds. Passing z of -50 drops the car from the enemy manager's active list, and z of -250
 * removes it. ReturnObject hands the car back to the pool for its level.
 */
using UnityEngine;

public class Car : ObstacleScript
{
	private static float ROTATION_TURN_RATE = 20.0f;
	private static float PASSING_SOUND_DISTANCE = 70.0f;
	//
	[ SerializeField ]
	private AnimationCurve leftSideCurve1 = null;
	[ SerializeField ]
	private AnimationCurve leftSideCurve2 = null;
	[ SerializeField ]
	private AnimationCurve rightSideCurve1 = null;
	[ SerializeField ]
	private AnimationCurve rightSideCurve2 = null;
	//
	[ SerializeField ]
	private AnimationCurve riseCurve = null;
	//
	[ SerializeField ]
	private AnimationCurve approachCurve = null;
	//
	// Internal
	private bool m_PassBySound = false;
	//
	//
	//
	//--------------------------------------------------
	protected override bool Update()
	//--------------------------------------------------
	{
		// When the base update reports false, nothing else runs this frame.
		if ( base.Update() == false )
		{
			return false;
		}
		//
		PlayerScript player = Game.PlayerManager.Player;
		//
		if ( player != null && m_PassBySound == true )
		{
			// The pass-by sound is dropped if the player has died, or once the car is within a
			// third of the sound distance (about 23.3).
			if ( Game.PlayerManager.PlayerKilled == true )
			{
				m_PassBySound = false;
			}
			else if ( m_MyTransform.position.z <= ( PASSING_SOUND_DISTANCE / 3.0f ) )
			{
				m_PassBySound = false;
			}
			//
			if ( m_PassBySound == true )
			{
				bool passBy = false;
				//
				if ( m_MyTransform.position.z <= PASSING_SOUND_DISTANCE )
				{
					// The sound can therefore only play while z is between about 23.3 and 70 and
					// the player counts as next to this car. It plays once, then disarms.
					if ( Game.PlayerManager.Player.IsNextToPlayer( this ) == true )
					{
						passBy = true;
					}
				}
				//
				if ( passBy == true )
				{
					float speedPercentage = Game.SpeedManager.SpeedPercentage;
					// The passing sound receives the current speed percentage.
					Game.SoundManager.PlayCarPassing( speedPercentage );
					m_PassBySound = false;
				}
			}
		}
		//
		if ( m_MyTransform.position.z <= -250.0f )
		{
			SetRemove();
		}
		else if ( m_MyTransform.position.z <= -50.0f && m_InsideActiveList == true )
		{
			// m_InsideActiveList makes sure the active-car list is updated only once as the car
			// passes -50.
			Game.EnemyManager.RemoveActiveCar( this );
			m_InsideActiveList = false;
		}
		//
		return true;
	}
	//
	//
	//
	//--------------------------------------------------
	public override void ReturnObject()
	//--------------------------------------------------
	{
		base.ReturnObject();
		//
		Game.EnemyManager.RemoveActiveCar( this );
		// Returned to the pool keyed by this car's level.
		Game.PrefabCars.ReturnCar( gameObject, level );
	}
	//
	//
	//
	//--------------------------------------------------
	public override void Activate()
	//----------------------------------------------------------------------
	{
		// After base activation, sets this car's shake strength and arms the pass-by sound for the
		// new run.
		base.Activate();
		//
		m_ShakeStrength = 0.6f;
		m_PassBySound = true;
	}
	//
	//
	//
	//--------------------------------------------------
	protected override void UpdateCurves( bool advance )
	//--------------------------------------------------
	{
		// Non-advancing calls fall back to the base placement.
		if ( advance == false )
		{
			base.UpdateCurves( advance );
			//
			return;
		}
		//
		float speedPercentage = Game.SpeedManager.SpeedPercentage;
		// Curve time scales with game speed; for example, at a speed percentage of 1.5, one second
		// advances the curves by 1.5 seconds.
		m_CurveTime += ( Time.deltaTime * speedPercentage );
		//
		Vector3 position = m_MyTransform.localPosition;
		//
		if ( m_SelectedCurveX != null )
		{
			// A null curve leaves its axis where it is.
			position.x = m_SelectedCurveX.Evaluate( m_CurveTime );
		}
		//
		if ( m_SelectedCurveY != null )
		{
			position.y = m_SelectedCurveY.Evaluate( m_CurveTime );
		}
		//
		if ( m_SelectedCurveZ != null )
		{
			position.z = m_SelectedCurveZ.Evaluate( m_CurveTime );
		}
		//
		Vector3 vectorDirection = ( position - m_MyTransform.localPosition );
		// The direction is taken before the new position is applied. Forward then turns toward it
		// by at most 20 * deltaTime radians, about 0.33 radians per frame at 60 fps.
		float turnSpeed = ( ROTATION_TURN_RATE * Time.deltaTime );
		Vector3 vectorRotation = Vector3.RotateTowards( m_MyTransform.forward, vectorDirection, turnSpeed, 0.0f );
		m_MyTransform.rotation = Quaternion.LookRotation( vectorRotation );
		//
		m_MyTransform.localPosition = position;
	}
	//
	//
	//
	//--------------------------------------------------
	protected override void DestroyWithExplosion()
	//--------------------------------------------------
	{
		base.DestroyWithExplosion();
		Game.ParticleManager.PlayExplosionShip( gameObject );
		//
		if ( m_BombExplode == true )
		{
			// Bomb explosions add fragment particles, and m_SilentExplosion is passed on to the
			// explosion sound.
			Game.ParticleManager.PlayExplosionBombFragment( gameObject );
		}
		//
		Game.SoundManager.PlayExplosionObstacle( m_SilentExplosion );
		//
		SetRemove();
	}
	//
	//
	//
	//--------------------------------------------------
	protected override void SetStartingPosition()
	//--------------------------------------------------
	{
		// Only closest-depth cars on the left or right path get an x offset; every other case adds
		// zero. The offset is added to the existing position.
		float distanceX = 0.0f;
		//
		if ( m_ObjectDepth == ELevelDepth.Closest )
		{
			switch ( m_ObjectPath )
			{
				case ELevelPath.Left:
				{
					distanceX = Game.Level.GetLevelPathX( ELevelPath.Left );
				} break;
				case ELevelPath.Right:
				{
					distanceX = Game.Level.GetLevelPathX( ELevelPath.Right );
				} break;
			}
		}
		//
		float distanceY = 0.0f;
		Vector3 distance = new Vector3( distanceX, distanceY, 0.0f );
		//
		m_MyTransform.position += distance;
	}
	//
	//
	//
	//--------------------------------------------------
	protected override void SetCurves()
	//--------------------------------------------------
	{
		// Cleared first so a reused car does not keep x or y curves from an earlier activation; z
		// is always overwritten below.
		m_SelectedCurveX = null;
		m_SelectedCurveY = null;
		//
		if ( m_ObjectDepth == ELevelDepth.MiddleLayer )
		{
			switch ( m_ObjectPath )
			{
				case ELevelPath.Middle:
				{
					// The integer range excludes 3, so a middle-path car picks leftSideCurve1 or
					// rightSideCurve1 with even odds.
					int random = Random.Range( 1, 3 );
					//
					switch ( random )
					{
						case 1:
						{
							m_SelectedCurveX = leftSideCurve1;
						} break;
						case 2:
						{
							m_SelectedCurveX = rightSideCurve1;
						} break;
					}
				} break;
				//
				case ELevelPath.Left:
				{
					m_SelectedCurveX = leftSideCurve2;
				} break;
				//
				case ELevelPath.Right:
				{
					m_SelectedCurveX = rightSideCurve2;
				} break;
			}
		}
		//
		if ( m_ObjectDepth == ELevelDepth.Closest )
		{
			// Only closest-depth cars rise along y; at other depths y keeps its value.
			m_SelectedCurveY = riseCurve;
		}
		//
		m_SelectedCurveZ = approachCurve;
	}
}
