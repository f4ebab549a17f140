/*
 * A persistent singleton that creates five guide particle systems (four swipe directions and one
 * tap) and keeps them across scene loads. A guide is shown by moving it to the HUD layer and
 * hidden by moving it to the hidden layer. Each static Show method first calls Clear, then shows
 * its guide and sets m_GuideType, which drives Update. TapWithTarget moves the tap guide to follow
 * a world transform, which needs SetCameras to have found both cameras. The pair types flip
 * visibility between two opposite swipes every m_Duration seconds.
 */
using UnityEngine;

public class MotionGuides : MonoBehaviourSingletonPersistent<MotionGuides>
{
	[SerializeField] private GameObject prefabSwipeGuideUp;
	[SerializeField] private GameObject prefabSwipeGuideDown;
	[SerializeField] private GameObject prefabSwipeGuideLeft;
	[SerializeField] private GameObject prefabSwipeGuideRight;
	/// <summary>
	/// Prefabs are read once in Start, then set to null.
	/// </summary>
	[SerializeField] private GameObject prefabTapGuide;
	
	private ParticleSystem swipeGuideUp;
	private ParticleSystem swipeGuideDown;
	private ParticleSystem swipeGuideLeft;
    private ParticleSystem swipeGuideRight;
	private ParticleSystem tapGuide;

	/// <summary>
	/// Cached so UpdateTapTarget can move the tap guide each frame.
	/// </summary>
	private Transform m_TapGuideTransform;
	private Transform m_TapTarget;
	/// <summary>
	/// Set only by SetCameras; UpdateTapTarget uses both cameras.
	/// </summary>
	private Camera m_CameraOrtho;
	private Camera m_CameraScene;
	
	/// <summary>
	/// Invalid means UpdateGuides does nothing. It is also used for single guides that need no
	/// per-frame work.
	/// </summary>
	private enum EGuideType
	{
		Invalid = 0,
		TapWithTarget,
		VerticalPair,
		HorizontalPair,
	}
	
	/// <summary>
	/// For a pair, the swipe currently on the HUD layer.
	/// </summary>
	private enum EGuideDirection
	{
		Up = 0,
		Down,
		Left,
		Right,
	}
	
	private EGuideType m_GuideType;
	private EGuideDirection m_GuideDirection;
	
	private Vector3 m_TempVector;
	
	/// <summary>
	/// Copied from the left swipe guide's duration and used as the flip period for both pairs.
	/// </summary>
	private float m_Duration;
	/// <summary>
	/// Counts down in unscaled time; reset by ShowTutorialGuides and after each flip.
	/// </summary>
	private float m_Timer;
	
	/** UNITY CALLBACKS ---------------------------------------------------------------------------
	 */
	
	/** */
	void Start()
	{
		// Instantiate the effect objects.
		swipeGuideUp = ((GameObject)GameObject.Instantiate(
			prefabSwipeGuideUp)).GetComponent<ParticleSystem>();
		swipeGuideDown = ((GameObject)GameObject.Instantiate(
			prefabSwipeGuideDown)).GetComponent<ParticleSystem>();
		swipeGuideLeft = ((GameObject)GameObject.Instantiate(
			prefabSwipeGuideLeft)).GetComponent<ParticleSystem>();
		swipeGuideRight = ((GameObject)GameObject.Instantiate(
			prefabSwipeGuideRight)).GetComponent<ParticleSystem>();
		tapGuide = ((GameObject)GameObject.Instantiate(
			prefabTapGuide)).GetComponent<ParticleSystem>();
		
		// Copies the prefab names so the clones do not carry Unity's "(Clone)" suffix.
		swipeGuideUp.name = prefabSwipeGuideUp.name;
		swipeGuideDown.name = prefabSwipeGuideDown.name;
		swipeGuideLeft.name = prefabSwipeGuideLeft.name;
		swipeGuideRight.name = prefabSwipeGuideRight.name;
		tapGuide.name = prefabTapGuide.name;
		
		// Keeps the guides alive across scene loads, alongside the persistent singleton.
		GameObject.DontDestroyOnLoad(swipeGuideUp.gameObject);
		GameObject.DontDestroyOnLoad(swipeGuideDown.gameObject);
		GameObject.DontDestroyOnLoad(swipeGuideLeft.gameObject);
		GameObject.DontDestroyOnLoad(swipeGuideRight.gameObject);
		GameObject.DontDestroyOnLoad(tapGuide.gameObject);
		
		// Free up memory.
		prefabSwipeGuideUp = null;
		prefabSwipeGuideDown = null;
		prefabSwipeGuideLeft = null;
		prefabSwipeGuideRight = null;
		prefabTapGuide = null;
		
		// Get a reference to the tapGuide's transform for use in updating its position.
		m_TapGuideTransform = tapGuide.gameObject.transform;
		
		// Set up some variables that will be reused.
		m_TempVector = new Vector3();
		
		// This is read before the prefab fields are cleared above, from the instantiated clone.
		m_Duration = swipeGuideLeft.duration;
		
		// Every guide starts stopped, hidden and with no per-frame mode.
		Clear();
	}
	
	/** */
	void Update()
	{
		UpdateGuides();
	}
	
	/** INTERFACE METHODS -------------------------------------------------------------------------
	 */

	private void Clear()
	{
		// Resetting the type stops UpdateGuides from moving or flipping anything until a Show
		// method sets a new mode.
		m_GuideType = EGuideType.Invalid;
		
		swipeGuideUp.Stop();
		swipeGuideDown.Stop();
		swipeGuideLeft.Stop();
		swipeGuideRight.Stop();
		tapGuide.Stop();
		
		swipeGuideUp.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		swipeGuideDown.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		swipeGuideLeft.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		swipeGuideRight.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		tapGuide.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
	}
	
	/** */
	public static void SetCameras()
	{
		// Objects are found by name. If one is missing, the earlier camera reference stays.
		GameObject goCameraOrtho = GameObject.Find("CameraOrtho");
		if(goCameraOrtho != null)
		{
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance
				.m_CameraOrtho = goCameraOrtho.GetComponent<Camera>();
		}

		GameObject goCameraScene = GameObject.Find("CameraScene");
		if(goCameraScene != null)
		{
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance
				.m_CameraScene = goCameraScene.GetComponent<Camera>();
		}
	}
	
	/** */
	public static void ShowTapGuide()
	{
		// Hide other guides.
		MonoBehaviourSingletonPersistent<MotionGuides>.Instance.Clear();

		// Show this guide.
		MonoBehaviourSingletonPersistent<MotionGuides>.Instance.tapGuide.gameObject.layer
			= LayerUtils.LAYER_ID_HUD;
		// The type is Invalid, so the tap guide stays where it is instead of tracking a target.
		MonoBehaviourSingletonPersistent<MotionGuides>.Instance.tapGuide.Play();
		MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_GuideType
			= EGuideType.Invalid;
	}
	
	/** */
	public static void ShowTapWithTargetGuide(Transform target)
	{
		// Hide other guides.
		MonoBehaviourSingletonPersistent<MotionGuides>.Instance.Clear();
		
		// Show this guide.
		MonoBehaviourSingletonPersistent<MotionGuides>.Instance.tapGuide.gameObject.layer
			= LayerUtils.LAYER_ID_HUD;
		MonoBehaviourSingletonPersistent<MotionGuides>.Instance.tapGuide.Play();
		
		// The target is followed until another Show call or a Clear replaces the mode.
		MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_TapTarget = target;
		MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_GuideType
			= EGuideType.TapWithTarget;
	}
	
	/** */
	private void UpdateTapTarget()
	{
		if(m_TapTarget == null)
		{
			return;
		}
		
		// Projects the target from the scene camera to screen space, then into the ortho camera's
		// world. The depth from the first call is reused as the depth for the second.
		m_TempVector = m_CameraScene.WorldToScreenPoint(m_TapTarget.position);
		m_TempVector = m_CameraOrtho.ScreenToWorldPoint(m_TempVector);
		m_TapGuideTransform.position = m_TempVector;
	}
	
	/** */
	public static void ShowTutorialGuides(ETutorialStep step)
	{
        //hide other guides
		MonoBehaviourSingletonPersistent<MotionGuides>.Instance.Clear();

		// Both swipes of a pair are played, but Clear has left the second one on the hidden layer,
		// so only the first is visible. Train starts with left and Gate with down. Orb hints show
		// one guide with no alternation. Any other step leaves all guides cleared.
		switch(step)
		{
		case ETutorialStep.OrbLeftHint:
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideLeft.gameObject.layer
				= LayerUtils.LAYER_ID_HUD;
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideLeft.Play();
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_GuideType = EGuideType.Invalid;
			break;
			
		case ETutorialStep.OrbRightHint:
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideRight.gameObject.layer
				= LayerUtils.LAYER_ID_HUD;
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideRight.Play();
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_GuideType = EGuideType.Invalid;
			break;

		case ETutorialStep.TrainHint:
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideLeft.gameObject.layer
				= LayerUtils.LAYER_ID_HUD;
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideLeft.Play();
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideRight.Play();
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_GuideType
				= EGuideType.HorizontalPair;
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_GuideDirection
				= EGuideDirection.Left;
			break;
			
		case ETutorialStep.GateHint:
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideDown.gameObject.layer
				= LayerUtils.LAYER_ID_HUD;
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideDown.Play();
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideUp.Play();
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_GuideType
				= EGuideType.VerticalPair;
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_GuideDirection
				= EGuideDirection.Down;
			break;
		}
		
		// Pair steps restart the countdown so the first flip comes one full m_Duration after the
		// guide appears.
		switch(step)
		{
		case ETutorialStep.TrainHint:
		case ETutorialStep.GateHint:
			MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_Timer
				= MonoBehaviourSingletonPersistent<MotionGuides>.Instance.m_Duration;
			break;
		}
	}
	
	/** PRIVATE METHODS ---------------------------------------------------------------------------
	 */
	
	/** */
	private void UpdateGuides()
	{
		if(m_GuideType == EGuideType.Invalid)
		{
			return;
		}
		
		if(m_GuideType == EGuideType.TapWithTarget)
		{
			UpdateTapTarget();
		}
		else if(m_GuideType == EGuideType.HorizontalPair
			|| m_GuideType == EGuideType.VerticalPair)
		{
			// Unscaled time keeps the flipping going while timeScale is 0. For example, with a
			// duration of 1.5, left hides and right shows after 1.5 s, and they swap back 1.5 s
			// later.
			m_Timer -= Time.unscaledDeltaTime;
			if(m_Timer <= 0)
			{
				switch(m_GuideType)
				{
				case EGuideType.HorizontalPair:
					if(m_GuideDirection == EGuideDirection.Left)
					{
						MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideLeft.gameObject.layer
							= LayerUtils.LAYER_ID_HIDDEN;
						MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideRight.gameObject.layer
							= LayerUtils.LAYER_ID_HUD;
						m_GuideDirection = EGuideDirection.Right;
					}
					else if(m_GuideDirection == EGuideDirection.Right)
					{
						MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideRight.gameObject.layer
							= LayerUtils.LAYER_ID_HIDDEN;
						MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideLeft.gameObject.layer
							= LayerUtils.LAYER_ID_HUD;
						m_GuideDirection = EGuideDirection.Left;
					}
					break;
					
				case EGuideType.VerticalPair:
					if(m_GuideDirection == EGuideDirection.Up)
					{
						MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideUp.gameObject.layer
							= LayerUtils.LAYER_ID_HIDDEN;
						MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideDown.gameObject.layer
							= LayerUtils.LAYER_ID_HUD;
						m_GuideDirection = EGuideDirection.Down;
					}
					else if(m_GuideDirection == EGuideDirection.Down)
					{
						MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideDown.gameObject.layer
							= LayerUtils.LAYER_ID_HIDDEN;
						MonoBehaviourSingletonPersistent<MotionGuides>.Instance.swipeGuideUp.gameObject.layer
							= LayerUtils.LAYER_ID_HUD;
						m_GuideDirection = EGuideDirection.Up;
					}
					break;
				}
				
				// The timer is reset to the full duration, so any overshoot past zero is dropped.
				m_Timer = m_Duration;
			}
		}
	}
}
