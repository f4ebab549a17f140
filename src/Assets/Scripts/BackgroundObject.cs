/*
 * Moves pooled asteroid and crystal background props toward and past the camera while spinning
 * them, and hands each one back to the PrefabBackgroundObjects pool once it leaves view or no
 * longer fits whether the tunnel is active. Init must run first to cache the scene references and
 * the per-type scale range. Activate then places and resets an object, and Update drives it every
 * frame through scale fade, movement, rotation and removal checks. Removal either starts a scale
 * fade-out that ends in ReturnObject, when scaleFade is set, or returns the object at once.
 * Credits mode uses the credits tunnel speed in place of game speed and skips the Game checks.
 */
using UnityEngine;
using System;

public class BackgroundObject : MonoBehaviour
{
	//constants
	private static float RETURN_OBJECT_MARGIN = -100;
	/// <summary>
	/// Base for the random intro removal depth; Activate picks a value between -1200 and 0 around
	/// it.
	/// </summary>
	private static float INTRO_REMOVE_OBJECT_MARGIN = -1000f;
	/// <summary>
	/// Crystals are removed at z 100, before they reach the camera, while asteroids carry on to
	/// -50.
	/// </summary>
	private static float CRYSTAL_REMOVE_MARGIN = 100;
	private static float ASTEROID_REMOVE_MARGIN = -50f;	
	private static float ROTATION_MULTIPLIER = 10f;
	private static float DEFAULT_SPEED = 15f;
	public static float TUNNEL_MARGIN_TO_REMOVE = 300f;

	//editor	
	[SerializeField]private EBackgroundObjectType m_Type;
	[SerializeField]private bool scaleFade; //fades in/out when created/removed
	[SerializeField]private float scaleFadeTime;
	[SerializeField]private float fadeInDepthMargin;
	[SerializeField]private AnimationCurve fadeInPositionCurve;//the z movement when doing the scale fade in
	[SerializeField]private AnimationCurve fadeInSpeedCurve;//how fast should the background object go while fading in
	[SerializeField]private AnimationCurve fadeOutSpeedCurve;//how fast should the background object go while fading out
	
	//references
	private TunnelSegments m_TunnelSegments;
	private PrefabBackgroundObjects m_PrefabBackgroundObjects;

	//components
	private Transform m_MyTransform;
	
	//temporary values
	private Vector3 m_TempVector;
	private Vector3 m_RotationVector;
	
	//variables
	private float m_ScaleFadeTimer; //fade in/out progress
	private float m_ScaleMin; //gameobject's min scale
	private float m_ScaleMax; //gameobject's max scale
	private Vector3 m_ScaleFadeStart; //where the object's scale starts when doing scale fade (0 during fade in, original scale during fade out)
	private Vector3 m_ScaleFadeEnd;	//where the object's scale ends (original during fade in, 0 during fade out)
	private bool m_ScaleFadeIn;
	private bool m_ScaleFadeOut;
	/// <summary>
	/// Set once removal has begun so CheckRemove stops running; Activate clears it for reuse from
	/// the pool.
	/// </summary>
	private bool m_Remove;
	/// <summary>
	/// True when removal came from passing a depth margin; it drops the 1.5x fade-out speed boost
	/// and gives a softer rotation boost.
	/// </summary>
	private bool m_SlowFadeOut;
	private float m_IntroFadeOutZ; //intro fadeout board gap scaled so can fade out a lot earlier than normal
	/// <summary>
	/// Random extra depth between 0 and fadeInDepthMargin, added to fadeInPositionCurve so
	/// fading-in objects don't share one z.
	/// </summary>
	private float m_FadeInDepthMargin;
	private bool m_Credits; //credits specific things
	
	//properties
	public EBackgroundObjectType ObjectType
	{
		get{return m_Type;}
	}
	
	//methods
	public void Init()
	{
		//credits or gameplay specific things
		m_Credits = false;
		// Only the presence of an object with this name switches on credits mode.
		GameObject creditsManager = GameObject.Find("CreditsManager");
		if(creditsManager != null)
		{
			m_Credits = true;
		}
		
		//references
		m_TunnelSegments = GameObject.Find("TunnelSegments").GetComponent<TunnelSegments>();
		m_PrefabBackgroundObjects = GameObject.Find("BackgroundObjects").GetComponent<PrefabBackgroundObjects>();
		
		//my components
		m_MyTransform = gameObject.transform;
		
		//my temporary values
		m_TempVector = new Vector3();
		
		// Needs m_Type and must come before Activate, because SetScale and the fade-in target both
		// pick from m_ScaleMin..m_ScaleMax.
		SetScaleValues();
	}	
	
	private void Update()
	{
		if(!CanUpdate())
		{
			return;
		}
		
		// Asteroids start removal while the tunnel is active and crystals while it is not, unless
		// a fade-out is already running.
		if(!scaleFade || (scaleFade && !m_ScaleFadeOut))
		{
			if(m_TunnelSegments.Active && m_Type == EBackgroundObjectType.Asteroid)
			{
				SetRemove();
			}else if(!m_TunnelSegments.Active && (m_Type == EBackgroundObjectType.Crystal))
			{
				SetRemove();
			}
		}
		
		// Order matters: the scale fade advances the timer before movement and rotation sample
		// their curves with it.
		UpdateScaleFade();
		UpdateVelocity();
		UpdateRotation();
		
		if(!m_Remove)
		{
			if(!scaleFade || (scaleFade && !m_ScaleFadeOut))
			{
				//switch to tunnel or black hole check
				CheckRemove();
			}
		}
	}
	
	//METHODS	
	public void Activate(Vector3 pos, bool fadeIn)
	{
		m_Remove = false;
		m_SlowFadeOut = false;
		m_ScaleFadeOut = false;
		m_MyTransform.position = pos;
		if(!m_Credits && Game.Intro)
		{
			// With the margin at -1000 this gives a removal depth between -1200 and 0.
			m_IntroFadeOutZ = UnityEngine.Random.Range(INTRO_REMOVE_OBJECT_MARGIN - 200f, INTRO_REMOVE_OBJECT_MARGIN + 1000f);
		}
		
		// A fade-in grows the object from zero scale to a random target; without one the random
		// scale is applied at once.
		if(scaleFade && fadeIn)
		{			
			m_ScaleFadeStart = Vector3.zero;
			float scale = UnityEngine.Random.Range(m_ScaleMin, m_ScaleMax);
			m_ScaleFadeEnd = new Vector3(scale, scale, scale);
			m_MyTransform.localScale = m_ScaleFadeStart;
			
			m_ScaleFadeTimer = 0;
			m_ScaleFadeIn = true;
			m_FadeInDepthMargin = UnityEngine.Random.Range(0f, fadeInDepthMargin);
		}
		else
		{
			SetScale();
		}
		
		//generate rotation velocity
		float rotationMin = ROTATION_MULTIPLIER;
		// Crystals get half the spin range, ±5 instead of ±10.
		if(m_Type == EBackgroundObjectType.Crystal)
		{
			rotationMin = ROTATION_MULTIPLIER / 2f;
		}
		
		switch(m_Type)
		{
		case EBackgroundObjectType.Asteroid:
			m_RotationVector = new Vector3(UnityEngine.Random.Range(-rotationMin, rotationMin), UnityEngine.Random.Range(-rotationMin, rotationMin), UnityEngine.Random.Range(-rotationMin, rotationMin));
			break;
		case EBackgroundObjectType.Crystal:
			// Crystals spin only around x; asteroids spin on all three axes.
			m_RotationVector = new Vector3(UnityEngine.Random.Range(-rotationMin, rotationMin), 0, 0);
			break;
		}
		
		// Multiplying a large random angle by the spin rate gives a scattered start orientation;
		// an axis with zero rate gets no turn.
		float startAngle = UnityEngine.Random.Range(1f, 100000f);
		m_MyTransform.Rotate(Vector3.right, startAngle * m_RotationVector.x);
		startAngle = UnityEngine.Random.Range(1f, 100000f);
		m_MyTransform.Rotate(Vector3.up, startAngle * m_RotationVector.y);
		startAngle = UnityEngine.Random.Range(1f, 100000f);
		m_MyTransform.Rotate(Vector3.forward, startAngle * m_RotationVector.z);
		
		gameObject.SetActive(true);
	}
	
	public void SetRemoveBeforeSwitch()
	{
		// Flags the removal first so CheckRemove won't run again, then fades out or returns.
		m_Remove = true;
		SetRemove();
	}
	
	private void SetRemove()
	{
		if(scaleFade)
		{
			//is scaling gameobject away
			if(!m_ScaleFadeOut)
			{
				m_ScaleFadeStart = m_MyTransform.localScale;
				m_ScaleFadeEnd = Vector3.zero;
				m_ScaleFadeTimer = 0;
				m_ScaleFadeIn = false;
				m_ScaleFadeOut = true;
			}
		}
		else
		{
			ReturnObject();
		}
	}
	
	private void SetScaleValues()
	{
		//asteroid min and max scale
		if(m_Type == EBackgroundObjectType.Asteroid)
		{			
			m_ScaleMin = .25f;
			m_ScaleMax = .4f;
		}
		else if(m_Type == EBackgroundObjectType.Crystal)
		{
			m_ScaleMin = .16f;
			m_ScaleMax = .2f;
		}		
	}
	
	private void SetScale()
	{
		float scale = UnityEngine.Random.Range(m_ScaleMin, m_ScaleMax);
		m_MyTransform.localScale = new Vector3(scale, scale, scale);
	}
	
	private void UpdateScaleFade()
	{
		if(!m_ScaleFadeIn && !m_ScaleFadeOut)
		{
			return;
		}

		float speedPercentage = 1f;
		
		if(m_Credits)
		{
			speedPercentage = Tuner.CreditsTunnelSpeed;
		}
		else
		{
			speedPercentage = Game.SpeedManager.SpeedPercentage;
			// During the intro states the fade runs at real time whatever the speed manager
			// reports.
			if(Game.Level.LevelState == ELevelState.IntroChasing || Game.Level.LevelState == ELevelState.IntroSwooping || Game.Level.LevelState == ELevelState.IntroCameraPan)
			{
				speedPercentage = 1f;
			}
		}		
		
		// For example, with speedPercentage 0.5 and scaleFadeTime 2, the fade takes 4 seconds of
		// real time.
		m_ScaleFadeTimer += Time.deltaTime * speedPercentage;
		if(m_ScaleFadeTimer >= scaleFadeTime)
		{
			m_ScaleFadeTimer = scaleFadeTime;
		}
		
		Vector3 scale = Vector3.Lerp(m_ScaleFadeStart, m_ScaleFadeEnd, m_ScaleFadeTimer / scaleFadeTime);
		m_MyTransform.localScale = scale;
		
		bool end = false;
		// An exact comparison works because the timer was just clamped to scaleFadeTime.
		if(m_ScaleFadeTimer == scaleFadeTime)
		{
			end = true;
		}
		else if(m_ScaleFadeOut)
		{
			// A fade-out also ends at z <= -100, except during intro gameplay.
			if(m_Credits || (!m_Credits && !Game.Intro))
			{
				if(m_MyTransform.position.z <= RETURN_OBJECT_MARGIN)
				{
					end = true;
				}
			}
		}
		
		if(end)
		{
			// A finished fade-in only stops fading; only a fade-out hands the object back.
			if(m_ScaleFadeOut)
			{
				ReturnObject();
			}
			
			m_ScaleFadeIn = false;
			m_ScaleFadeOut = false;
		}
	}
	
	private void UpdateVelocity()
	{
		//while fading in, only update z position
		if(m_ScaleFadeIn && !m_Credits && !Game.Intro)
		{
			// During a fade-in outside credits and the intro, z is set outright from the curve at
			// the fade time plus the margin, not moved by velocity.
			m_TempVector = m_MyTransform.position;
			m_TempVector.z = fadeInPositionCurve.Evaluate(m_ScaleFadeTimer) + m_FadeInDepthMargin;
			m_MyTransform.position = m_TempVector;
		}
		else
		{
			float speedPercentage = 1f;
			
			if(m_Credits)
			{
				speedPercentage = Tuner.CreditsTunnelSpeed;
			}
			else
			{
				speedPercentage = Game.SpeedManager.SpeedPercentage;
			}
			
			// For example, with deltaTime 0.02, speed 1 and a tunnel multiplier of 1, the object
			// moves 0.02 × 15 = 0.3 units this frame.
			float velocity = Tuner.TunnelSpeedMultiplier * (Time.deltaTime * DEFAULT_SPEED * speedPercentage);
			
			float velocityMultiplier = 1;
			if(m_ScaleFadeIn)
			{
				velocityMultiplier = fadeInSpeedCurve.Evaluate(m_ScaleFadeTimer);
			}
			else if(m_ScaleFadeOut)
			{
				velocityMultiplier = fadeOutSpeedCurve.Evaluate(m_ScaleFadeTimer);
				// Fade-outs started by the tunnel state or SetRemoveBeforeSwitch move 1.5x faster
				// than margin-triggered ones.
				if(!m_SlowFadeOut)
				{
					velocityMultiplier = velocityMultiplier * 1.5f;				
				}
			}
			velocity = velocity * velocityMultiplier;
			
			//continue z movement
			m_MyTransform.position += Vector3.back * velocity;
		}
	}
	
	private void UpdateRotation()
	{
		// Base rate of 2 degrees per second for each unit of the spin vector.
		float velocity = Time.deltaTime * 2f;
		
		//when fading, slow down rotation
		float velocityMultiplier = 1;
		if(m_ScaleFadeIn)
		{
			//starts quick then slows down until end before gameplay			
			float maxSlowDown = ROTATION_MULTIPLIER * (scaleFadeTime - m_ScaleFadeTimer) / scaleFadeTime;
			// maxSlowDown falls linearly from 10 at the start of the fade to 0 at its end; halfway
			// through it is 5 times the curve value.
			velocityMultiplier = fadeInSpeedCurve.Evaluate(m_ScaleFadeTimer) * maxSlowDown;
		}else if(m_ScaleFadeOut)
		{
			//starts slow then speeds a lot
			float maxSlowDown = ROTATION_MULTIPLIER * (scaleFadeTime - m_ScaleFadeTimer) / scaleFadeTime;
			velocityMultiplier = fadeOutSpeedCurve.Evaluate(m_ScaleFadeTimer) * maxSlowDown;
			
			if(m_SlowFadeOut)
			{
				// A slow fade-out adds only half the boost on top of the base rate.
				velocityMultiplier = 1 + fadeOutSpeedCurve.Evaluate(m_ScaleFadeTimer) * maxSlowDown * .5f;
			}
		}
		
		// The clamp keeps rotation from dropping below the base rate, even as maxSlowDown nears 0.
		if(velocityMultiplier < 1)
		{
			velocityMultiplier = 1;
		}
		velocity = velocity * velocityMultiplier;
		
		m_MyTransform.Rotate(Vector3.right, velocity * m_RotationVector.x);
		m_MyTransform.Rotate(Vector3.up, velocity * m_RotationVector.y);
		m_MyTransform.Rotate(Vector3.forward, velocity * m_RotationVector.z);
	}

	private void CheckRemove()
	{
		if(m_Type == EBackgroundObjectType.Asteroid)
		{
			if(m_TunnelSegments.Active)
			{
				m_Remove = true;
			}
		}else if(m_Type == EBackgroundObjectType.Crystal)
		{
			if(!m_TunnelSegments.Active)
			{
				m_Remove = true;
			}
		}
		
		if(!m_Remove)
		{
			// Depth margins are checked only when no fade is running, so a fading-in object isn't
			// removed partway through.
			if(!m_ScaleFadeIn && !m_ScaleFadeOut)
			{
				m_Remove = IsRemoveMargin();
			}			
		}
		
		if(m_Remove)
		{
			SetRemove();			
		}
	}
	
	//are going to remove because off camera/screen
	private bool IsRemoveMargin()
	{
		if(!m_Credits && Game.Intro)
		{
			// Intro removal uses this object's random depth from Activate, so intro objects leave
			// at scattered points.
			if(m_MyTransform.position.z <= m_IntroFadeOutZ)
			{
				return true;
			}
		}
		else
		{
			if(m_Type == EBackgroundObjectType.Asteroid)
			{
				if(m_MyTransform.position.z <= ASTEROID_REMOVE_MARGIN)
				{
					// Passing the margin marks the removal as slow so the fade-out keeps normal
					// speed.
					m_SlowFadeOut = true;
					return true;
				}
			}
		
			if(m_Type == EBackgroundObjectType.Crystal)
			{
				if(m_MyTransform.position.z <= CRYSTAL_REMOVE_MARGIN)
				{
					m_SlowFadeOut = true;
					return true;
				}
			}
		}
		
		return false;
	}
	
	public void ReturnObject()
	{
		// The pool receives the type and object; whatever happens to the object next is decided
		// there.
		m_PrefabBackgroundObjects.ReturnObject(m_Type, gameObject);		
	}
	
	private bool CanUpdate()
	{
		if(!m_Credits)
		{
			// Gameplay updates need Game and its Level; credits mode skips this and the pause
			// check.
			if(Game.Instance == null || Game.Level == null)
			{
				return false;
			}
		}
		
		if(!m_Credits && Game.Paused)
		{
			return false;
		}
		
		return true;
	}
}
