/*
 * Drives a flying creature through a state machine: an intro hover, an intro swoop, then
 * alternating hidden waits and open-field swoops across the track. Init must be called once to
 * cache the transform and enter WaitingFront; Update does nothing before that, during game entry
 * or exit, or in promo mode. Each unpaused frame, Update ramps animation speed, plays idle noises,
 * moves the transform along inspector curves keyed by m_CurveTime, and then runs the state
 * transitions. SwitchState resets both clocks and applies each state's position, rotation, speed
 * and sounds.
 */
using UnityEngine;

public class KaikuQueen : MonoBehaviour
{
	private static float ANIMATION_SPEED_INTRO_IDLE = 1.0f;
	private static float ANIMATION_SPEED_INTRO_SWOOP = 2.5f;
	private static float ANIMATION_SPEED_OPEN_FIELD_SWOOP = 1.5f;
	//
	private static float RANDOM_SOUND_TIME_MIN = 4.0f;
	private static float RANDOM_SOUND_TIME_MAX = 16.0f;
	//
	private static float RANDOM_GOOSE_SOUND_TIME_MIN = 1.5f;
	private static float RANDOM_GOOSE_SOUND_TIME_MAX = 10.0f;
	//
	private static float OPEN_FIELD_SWOOP_TIME_MIN = 15.0f;
	private static float OPEN_FIELD_SWOOP_TIME_MAX = 50.0f;
	/// <summary>
	/// Pauses before the swoop noise for front and back swoops respectively; SetSwoopSoundTime
	/// copies one of them into m_OpenFieldSwoopSoundTimer.
	/// </summary>
	private static float OPEN_FIELD_FRONT_SWOOP_SOUND_PAUSE;
	private static float OPEN_FIELD_BACK_SWOOP_SOUND_PAUSE;
	//
	[ SerializeField ]
	private AnimationCurve curveIntroSwoopY = null;
	[ SerializeField ]
	private AnimationCurve curveIntroSwoopZ = null;
	
	/// <summary>
	/// Front and back swoops use separate y and z curves, each evaluated against m_CurveTime
	/// counted from the start of the swoop.
	/// </summary>
	[ SerializeField ]
	private AnimationCurve curveOpenFieldFrontSwoopZ = null;
	[ SerializeField ]
	private AnimationCurve curveOpenFieldBackSwoopZ = null;
	[ SerializeField ]
	private AnimationCurve curveOpenFieldFrontSwoopY = null;
	[ SerializeField ]
	private AnimationCurve curveOpenFieldBackSwoopY = null;
	/// <summary>
	/// The left and right x curves are shared by front and back swoops, while center swoops keep x
	/// at 0.
	/// </summary>
	[ SerializeField ]
	private AnimationCurve curveOpenFieldSwoopLeft = null;
	[ SerializeField ]
	private AnimationCurve curveOpenFieldSwoopRight = null;
	//
	[ SerializeField ]
	private float introSwoopTime = 0.0f;
	/// <summary>
	/// Length of each open-field swoop in seconds; when it runs out, the state flips to the
	/// opposite waiting state.
	/// </summary>
	[ SerializeField ]
	private float openFieldSwoopTime = 0.0f;
	[ SerializeField ]
	private Vector3 introIdlePosition = new Vector3();
	//
	#region Variables
		// Core
		private EKaikuQueenState m_State;
		private Transform m_MyTransform = null;
		// Curve
		private float m_CurveTime = 0.0f;
		// Timer
		private float m_StateTimer = 0.0f;
		// Vector
		private Vector3 m_TempVector = new Vector3();
		/// <summary>
		/// Only the x components of these vectors are used, as the start and target animation
		/// speeds of the intro swoop ramp; m_VectorTimer and m_VectorTime track its progress and
		/// length.
		/// </summary>
		private Vector3 m_StartVector = new Vector3();
		private Vector3 m_TargetVector = new Vector3();
		private float m_VectorTimer = 0.0f;
		private float m_VectorTime = 0.0f;
		//
		private float m_AnimationSpeed = 0.0f;
		//
		private float m_RandomSoundTimer = 0.0f;
		//
		private float m_IntroWarningTimer = 0.0f;
		//
		private float m_OpenFieldSwoopTimer = 0.0f;
		/// <summary>
		/// Counts down the pause before the swoop noise, and m_SwoopSound marks that the noise is
		/// still pending.
		/// </summary>
		private float m_OpenFieldSwoopSoundTimer = 0.0f;
		//
		private bool m_IntroSound = false;
		/// <summary>
		/// Together with m_IntroSound, marks one-shot intro events still pending: the scream waits
		/// for the quarter fade-in and the intro text waits for the full fade-in. Each flag is
		/// cleared when its event fires.
		/// </summary>
		private bool m_IntroMessage = false;
		private bool m_SwoopSound = false;
		//
		private bool m_SetToManager = false;

		//
		private bool m_Initialized = false;
	#endregion
	#region Properties
		//====================================
		// State
		//====================================
		public EKaikuQueenState State
		{
			get
			{
				return m_State;
			}
		}

		//====================================
		// Curve
		//====================================
		public float CurveTime
		{
			get
			{
				return m_CurveTime;
			}
		}
	#endregion
	//
	//
	//
	//--------------------------------------------------
	public void Init()
	//--------------------------------------------------
	{
		// Guarded so that repeated calls do not reset the state machine.
		if ( m_Initialized == false )
		{
			m_MyTransform = gameObject.transform;
			m_TempVector = new Vector3();
			m_StartVector = new Vector3();
			m_TargetVector = new Vector3();
			//
			SwitchState( EKaikuQueenState.WaitingFront );
			//
			m_Initialized = true;
		}
	}
	//
	//
	//
	//--------------------------------------------------
	private void Update()
	//--------------------------------------------------
	{
		if ( Game.Entering || Game.Exiting )
		{
			return;
		}
		//
		if ( m_Initialized == false )
		{
			return;
		}
		//
		if ( Tuner.PromoMode == true )
		{
			return;
		}
		//
		if ( m_SetToManager == false )
		{
			// Registration with Game.KaikuManager waits until Game.Instance exists and then
			// happens once, because m_SetToManager stops repeats.
			if ( Game.Instance != null )
			{
				Game.KaikuManager.KaikuQueen = this;
				//
				m_SetToManager = true;
			}
		}
		//
		if ( CanUpdate() == false )
		{
			// While paused, the Animation component is switched off so the clips stop; it is
			// re-enabled on the first frame updates resume.
			if ( GetComponent<Animation>().enabled == true )
			{
				GetComponent<Animation>().enabled = false;
			}
			//
			return;
		}
		//
		if ( GetComponent<Animation>().enabled == false )
		{
			GetComponent<Animation>().enabled = true;
		}
		//
		UpdateAnimationSpeed();
		//
		if ( BlackScreenFader1.IsFading == false )
		{
			// Idle noises are held back while the screen fader is fading. After this, the curves
			// move the transform before UpdateState checks transitions, so a state's last frame is
			// still placed by that state's own curves.
			UpdateRandomSound();
		}
		//
		UpdateCurves();
		//
		UpdateState();
	}
	#region States
		//
		//
		//
		//--------------------------------------------------
		public void SetIntroIdle()
		//--------------------------------------------------
		{
			SwitchState( EKaikuQueenState.IntroHovering );
		}
		//
		//
		//
		//--------------------------------------------------
		public void SetIntroSwoop()
		//--------------------------------------------------
		{
			SwitchState( EKaikuQueenState.IntroSwoop );
		}
		//
		//
		//
		//--------------------------------------------------
		public void SetTutorialSwoop()
		//--------------------------------------------------
		{
			// Forces a front center swoop immediately, bypassing the waiting countdown.
			SwitchState( EKaikuQueenState.OpenFieldFrontSwoopCenter );
		}
		//
		//
		//
		//--------------------------------------------------
		private void SetSwoopSoundTime()
		//--------------------------------------------------
		{
			// Reads m_State, so SwitchState must assign the new state before calling this.
			switch ( m_State )
			{
				case EKaikuQueenState.OpenFieldFrontSwoopCenter:
				case EKaikuQueenState.OpenFieldFrontSwoopLeft:
				case EKaikuQueenState.OpenFieldFrontSwoopRight:
				{
					m_OpenFieldSwoopSoundTimer = OPEN_FIELD_FRONT_SWOOP_SOUND_PAUSE;
				} break;
				//
				case EKaikuQueenState.OpenFieldBackSwoopCenter:
				case EKaikuQueenState.OpenFieldBackSwoopLeft:
				case EKaikuQueenState.OpenFieldBackSwoopRight:
				{
					m_OpenFieldSwoopSoundTimer = OPEN_FIELD_BACK_SWOOP_SOUND_PAUSE;
				} break;
			}
			//
			if ( Game.Tutorial.Active == true )
			{
				// In the tutorial the pause is 1.5 times longer.
				m_OpenFieldSwoopSoundTimer *= 1.5f;
			}
			//
			m_SwoopSound = true;
		}
		//
		//
		//
		//--------------------------------------------------
		private void SetOpenFieldSwoopTime()
		//--------------------------------------------------
		{
			// Float Random.Range includes both ends, so the wait before a swoop is 15 to 50
			// seconds.
			m_OpenFieldSwoopTimer = Random.Range( OPEN_FIELD_SWOOP_TIME_MIN, OPEN_FIELD_SWOOP_TIME_MAX );
		}
		//
		//
		//
		//--------------------------------------------------
		private void SetOpenFieldSwoop()
		//--------------------------------------------------
		{
			// Integer Random.Range excludes its upper bound, so random is 2 or 3 and the swoop
			// goes left or right. If the current state is neither waiting state, the state stays
			// WaitingFront.
			int random = Random.Range( 2, 4 );
			//
			EKaikuQueenState state = EKaikuQueenState.WaitingFront;
			//
			switch ( random )
			{
				case 1:
				{
					switch ( m_State )
					{
						case EKaikuQueenState.WaitingFront:
						{
							state = EKaikuQueenState.OpenFieldFrontSwoopCenter;
						} break;
						case EKaikuQueenState.WaitingBack:
						{
							state = EKaikuQueenState.OpenFieldBackSwoopCenter;
						} break;
					}
				} break;
				//
				case 2:
				{
					switch ( m_State )
					{
						case EKaikuQueenState.WaitingFront:
						{
							state = EKaikuQueenState.OpenFieldFrontSwoopLeft;
						} break;
						case EKaikuQueenState.WaitingBack:
						{
							state = EKaikuQueenState.OpenFieldBackSwoopLeft;
						} break;
					}
				} break;
				//
				case 3:
				{
					switch ( m_State )
					{
						case EKaikuQueenState.WaitingFront:
						{
							state = EKaikuQueenState.OpenFieldFrontSwoopRight;
						} break;
						case EKaikuQueenState.WaitingBack:
						{
							state = EKaikuQueenState.OpenFieldBackSwoopRight;
						} break;
					}
				} break;
			}
			//
			SwitchState( state );
		}
		//
		//
		//
		//--------------------------------------------------
		private void SwitchState( EKaikuQueenState state )
		//--------------------------------------------------
		{
			// Both clocks restart on every switch, so curves and state durations count from zero
			// in the new state.
			m_CurveTime = 0.0f;
			m_StateTimer = 0.0f;
			m_State = state;
			//
			switch ( state )
			{
				case EKaikuQueenState.IntroHovering:
				{
					m_MyTransform.position = introIdlePosition;
					//
					SetAnimationSpeed( ANIMATION_SPEED_INTRO_IDLE );
					//
					if ( Tuner.EnableKaikuEasterEgg == false )
					{
						// Idle noises come every 4 to 16 seconds, or every 1.5 to 10 seconds when
						// Tuner.EnableKaikuEasterEgg is set.
						m_RandomSoundTimer = Random.Range( RANDOM_SOUND_TIME_MIN, RANDOM_SOUND_TIME_MAX );
					}
					else
					{
						m_RandomSoundTimer = Random.Range( RANDOM_GOOSE_SOUND_TIME_MIN, RANDOM_GOOSE_SOUND_TIME_MAX );
					}
					//
					m_IntroSound = true;
					// Arms the one-shot scream and intro text, which UpdateState fires as the fade
					// progresses.
					m_IntroMessage = true;
				} break;
				//
				case EKaikuQueenState.IntroSwoop:
				{
					Game.IntroText.HideText( TextData.GetText( "TID_INTRO" ) );
					//
					float time = ( Level.LEVEL_INTRO_TIME_SWOOPING + Level.LEVEL_INTRO_TIME_BACK + Level.LEVEL_INTRO_TIME_BACK_PAUSE );
					SetAnimationSpeedChange( ANIMATION_SPEED_INTRO_SWOOP, time );
					//
					if ( m_IntroSound == true && BlackScreenFader1.FullFadedIn == false )
					{
						// The scream plays here only if it is still pending and the fade-in is not
						// complete. With the screen fully faded in, the swoop sound plays instead.
						Game.SoundManager.PlayKaikuIntroScream();
					}
					else if ( BlackScreenFader1.FullFadedIn == true )
					{
						Game.SoundManager.PlayKaikuIntroSwoop();
					}
				} break;
				//
				case EKaikuQueenState.OpenFieldFrontSwoopCenter:
				case EKaikuQueenState.OpenFieldFrontSwoopLeft:
				case EKaikuQueenState.OpenFieldFrontSwoopRight:
				case EKaikuQueenState.OpenFieldBackSwoopCenter:
				case EKaikuQueenState.OpenFieldBackSwoopLeft:
				case EKaikuQueenState.OpenFieldBackSwoopRight:
				{
					SetSwoopSoundTime();
					//
					float rotationY = 0.0f;
					//
					switch ( state )
					{
						case EKaikuQueenState.OpenFieldFrontSwoopCenter:
						case EKaikuQueenState.OpenFieldFrontSwoopLeft:
						case EKaikuQueenState.OpenFieldFrontSwoopRight:
						{
							rotationY = 180.0f;
						} break;
					}
					//
					m_MyTransform.rotation = Quaternion.Euler( 0.0f, rotationY, 0.0f );
					//
					SetAnimationSpeed( ANIMATION_SPEED_OPEN_FIELD_SWOOP );
					//
					UpdateCurves( false );
					//
					if ( Game.Tutorial.Active == false )
					{
						// Outside the tutorial, each swoop calls ResetKaikuSwoopSessions; the
						// waiting states skip their countdown entirely while KaikuSwoopSessions is
						// above zero.
						SaveManager.ResetKaikuSwoopSessions();
					}
				} break;
				//
				case EKaikuQueenState.WaitingFront:
				case EKaikuQueenState.WaitingBack:
				{
					m_TempVector = Vector3.zero;
					// While waiting, the creature is parked at y -5000 and a new swoop countdown
					// starts.
					m_TempVector.y = -5000.0f;
					m_MyTransform.position = m_TempVector;
					//
					SetOpenFieldSwoopTime();
				} break;
			}
		}
		//
		//
		//
		//--------------------------------------------------
		private void UpdateState()
		//--------------------------------------------------
		{
			m_StateTimer += Time.deltaTime;
			//
			switch ( m_State )
			{
				case EKaikuQueenState.IntroHovering:
				{
					if ( m_IntroSound == true )
					{
						if ( BlackScreenFader1.QuarterFadedIn == true )
						{
							Game.SoundManager.PlayKaikuIntroScream();
							Game.CameraShake.SetIntroKaikuEnterShake();
							//
							m_IntroSound = false;
						}
					}
					//
					if ( m_IntroMessage == true )
					{
						if ( BlackScreenFader1.FullFadedIn == true )
						{
							Game.IntroText.ShowText();
							//
							m_IntroMessage = false;
						}
					}
				} break;
				//
				case EKaikuQueenState.IntroSwoop:
				{
					// introSwoopTime sets how long the intro swoop lasts before the creature moves
					// to WaitingFront.
					if ( m_StateTimer >= introSwoopTime )
					{
						SwitchState( EKaikuQueenState.WaitingFront );
					}
				} break;
				//
				case EKaikuQueenState.WaitingFront:
				case EKaikuQueenState.WaitingBack:
				{
					if ( SaveManager.KaikuSwoopSessions > 0 )
					{
						// The countdown is frozen, not merely delayed, for as long as this holds.
						return;
					}
					//
					if ( Game.Level.LevelState == ELevelState.LevelProgress )
					{
						// The countdown only runs in LevelProgress, with no tunnel active and a
						// tunnel piece count of zero.
						if ( Game.TunnelSegments.Active == false && Game.TunnelSegments.ActiveTunnelPieceCount == 0 )
						{
							m_OpenFieldSwoopTimer -= Time.deltaTime;
							//
							if ( m_OpenFieldSwoopTimer <= 0.0f )
							{
								// We don't want the Kaiku Queen to fly over an incoming tunnel
								float speedPercentage = Game.SpeedManager.SpeedPercentage;
								// The required tunnel timer scales with speed. For example, at
								// SpeedPercentage 0.8 MainTimer must be at least 4.0; otherwise
								// the swoop is retried after 1 to 6 seconds.
								float distance = ( 5.0f * speedPercentage );
								//
								if ( Game.TunnelSegments.MainTimer >= distance )
								{
									SetOpenFieldSwoop();
								}
								else
								{
									m_OpenFieldSwoopTimer = Random.Range( 1.0f, 6.0f );
								}
							}
						}
					}
				} break;
				//
				case EKaikuQueenState.OpenFieldFrontSwoopCenter:
				case EKaikuQueenState.OpenFieldFrontSwoopLeft:
				case EKaikuQueenState.OpenFieldFrontSwoopRight:
				case EKaikuQueenState.OpenFieldBackSwoopCenter:
				case EKaikuQueenState.OpenFieldBackSwoopLeft:
				case EKaikuQueenState.OpenFieldBackSwoopRight:
				{
					if ( m_SwoopSound == true )
					{
						m_OpenFieldSwoopSoundTimer -= Time.deltaTime;
						//
						if ( m_OpenFieldSwoopSoundTimer <= 0.0f )
						{
							// The swoop noise plays once per swoop. In the tutorial it also starts
							// the tutorial music and fades out the main music.
							Game.SoundManager.PlayKaikuSwoopNoise();
							//
							if ( Game.Tutorial.Active == true )
							{
								Game.SoundManager.PlayMusicKaikuTutorial();
								Game.SoundManager.SetFadeOutMain( EMusicFadeTime.Normal );
							}
							//
							m_SwoopSound = false;
						}
					}
					//
					if ( m_StateTimer >= openFieldSwoopTime )
					{
						// A finished front swoop leads to WaitingBack and a finished back swoop to
						// WaitingFront, so swoops alternate between front and back.
						switch ( m_State )
						{
							case EKaikuQueenState.OpenFieldFrontSwoopCenter:
							case EKaikuQueenState.OpenFieldFrontSwoopLeft:
							case EKaikuQueenState.OpenFieldFrontSwoopRight:
							{
								SwitchState( EKaikuQueenState.WaitingBack );
							} break;
							//
							case EKaikuQueenState.OpenFieldBackSwoopCenter:
							case EKaikuQueenState.OpenFieldBackSwoopLeft:
							case EKaikuQueenState.OpenFieldBackSwoopRight:
							{
								SwitchState( EKaikuQueenState.WaitingFront );
							} break;
						}
					}
				} break;
			}
		}
	#endregion
	#region Main
		//
		//
		//
		//--------------------------------------------------
		private void UpdateCurves()
		//--------------------------------------------------
		{
			// Per-frame path: advance the curve clock by deltaTime, then apply the curves.
			UpdateCurves( true );	
		}
		//
		//
		//
		//--------------------------------------------------
		private void UpdateCurves( bool advance )
		//--------------------------------------------------
		{
			// SwitchState passes false to place the transform at the curve start without moving
			// the clock.
			if ( advance == true )
			{
				m_CurveTime += Time.deltaTime;
			}
			//
			Vector3 position = m_MyTransform.position;
			//
			switch ( m_State )
			{
				// The intro swoop drives only y and z, so x keeps its current value. States not
				// listed here leave the position unchanged.
				case EKaikuQueenState.IntroSwoop:
				{
					position.y = curveIntroSwoopY.Evaluate( m_CurveTime );
					position.z = curveIntroSwoopZ.Evaluate( m_CurveTime );
				} break;
				//
				case EKaikuQueenState.OpenFieldFrontSwoopCenter:
				case EKaikuQueenState.OpenFieldFrontSwoopLeft:
				case EKaikuQueenState.OpenFieldFrontSwoopRight:
				{
					position.y = curveOpenFieldFrontSwoopY.Evaluate( m_CurveTime );
					position.z = curveOpenFieldFrontSwoopZ.Evaluate( m_CurveTime );
					//
					if ( m_State == EKaikuQueenState.OpenFieldFrontSwoopLeft )
					{
						position.x = curveOpenFieldSwoopLeft.Evaluate( m_CurveTime );
					}
					else if ( m_State == EKaikuQueenState.OpenFieldFrontSwoopRight )
					{
						position.x = curveOpenFieldSwoopRight.Evaluate( m_CurveTime );
					}
					else
					{
						// Center swoops fly straight along x = 0.
						position.x = 0.0f;
					}
				} break;
				//
				case EKaikuQueenState.OpenFieldBackSwoopCenter:
				case EKaikuQueenState.OpenFieldBackSwoopLeft:
				case EKaikuQueenState.OpenFieldBackSwoopRight:
				{
					position.y = curveOpenFieldBackSwoopY.Evaluate( m_CurveTime );
					position.z = curveOpenFieldBackSwoopZ.Evaluate( m_CurveTime );
					//
					if ( m_State == EKaikuQueenState.OpenFieldBackSwoopLeft )
					{
						position.x = curveOpenFieldSwoopLeft.Evaluate( m_CurveTime );
					}
					else if ( m_State == EKaikuQueenState.OpenFieldBackSwoopRight )
					{
						position.x = curveOpenFieldSwoopRight.Evaluate( m_CurveTime );
					}
					else
					{
						position.x = 0.0f;
					}
				} break;
			}
			//
			m_MyTransform.position = position;
		}
	#endregion
	#region Animation
		//
		//
		//
		//--------------------------------------------------
		private void SetAnimationSpeed( float speed )
		//--------------------------------------------------
		{
			// Stored so that SetAnimationSpeedChange can ramp from the current value; the speed is
			// then applied to every clip on the Animation component.
			m_AnimationSpeed = speed;
			//
			foreach ( AnimationState animationState in GetComponent<Animation>() )
			{
				animationState.speed = speed;
			}
		}
		//
		//
		//
		//--------------------------------------------------
		private void SetAnimationSpeedChange( float targetSpeed, float duration )
		//--------------------------------------------------
		{
			// Only records the ramp. UpdateAnimationSpeed applies it each frame, and only while in
			// IntroSwoop.
			m_StartVector.x = m_AnimationSpeed;
			m_TargetVector.x = targetSpeed;
			//
			m_VectorTime = duration;
			m_VectorTimer = 0.0f;
		}
		//
		//
		//
		//--------------------------------------------------
		private void UpdateAnimationSpeed()
		//--------------------------------------------------
		{
			switch ( m_State )
			{
				case EKaikuQueenState.IntroSwoop:
				{
					if ( m_VectorTime > 0.0f && m_VectorTimer < m_VectorTime )
					{
						m_VectorTimer += Time.deltaTime;
						//
						if ( m_VectorTimer > m_VectorTime )
						{
							m_VectorTimer = m_VectorTime;
						}
						//
						float animationSpeed = Vector3.Lerp( m_StartVector, m_TargetVector, ( m_VectorTimer / m_VectorTime ) ).x;
						// Example: ramping from 1.0 to 2.5, the halfway point gives speed 1.75.
						// The timer is clamped so the last step lands exactly on the target, after
						// which the ramp stops.
						SetAnimationSpeed( animationSpeed );
					}
				} break;
			}
		}
	#endregion
	#region Random
		//
		//
		//
		//--------------------------------------------------
		private void UpdateRandomSound()
		//--------------------------------------------------
		{
			switch ( m_State )
			{
				case EKaikuQueenState.IntroHovering:
				{
					// Idle noises count down only while hovering. After each noise, the interval
					// is rerolled with the same ranges SwitchState first used.
					m_RandomSoundTimer -= Time.deltaTime;
					//
					if ( m_RandomSoundTimer <= 0.0f )
					{
						Game.SoundManager.PlayKaikuIntroNoise();
						//
						if ( Tuner.EnableKaikuEasterEgg == false )
						{
							m_RandomSoundTimer = Random.Range( RANDOM_SOUND_TIME_MIN, RANDOM_SOUND_TIME_MAX );
						}
						else
						{
							m_RandomSoundTimer = Random.Range( RANDOM_GOOSE_SOUND_TIME_MIN, RANDOM_GOOSE_SOUND_TIME_MAX );
						}
					}
				} break;
			}
		}
	#endregion
	#region Check
		//
		//
		//
		//--------------------------------------------------
		private bool CanUpdate()
		//--------------------------------------------------
		{
			// Returning false makes Update stop the animation and skip all movement, sounds and
			// transitions.
			if ( Game.Paused == true )
			{
				return false;
			}
			//
			if ( gameObject == null )
			{
				return false;
			}
			//
			return true;
		}
	#endregion
}
