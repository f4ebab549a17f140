/*
 * Turns in-game touches into shooting, lane changes and pillar slicing. Activate must run first:
 * Init registers one full-screen touch-pad recognizer and clears m_Init, and until then CanUpdate
 * refuses all gameplay input. While a finger is down, each recognized event runs UpdateTouchLogic
 * and then UpdateSwipeLogic, which share the touch start position, current position and delta.
 * Update repeats taps on a timer while the finger holds still, and releasing the finger fires a
 * free shot if no tap landed, then resets state. SetWeapon must supply both weapon scripts before
 * plasma taps, because those read the weapons' overheat values.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameTouchScript : MonoBehaviour
{
	/// <summary>
	/// Plasma taps fire only while both weapons' overheat values are at or below this.
	/// </summary>
	private const float WEAPON_OVERHEAT_LIMIT = 0.65f;
	/// <summary>
	/// Base delays between automatic shots, before SetAutoShootTime divides them by the weapon
	/// level factor.
	/// </summary>
	private const float PLASMA_SHOOT_TIME = 0.2f;
	private const float LASER_SHOOT_TIME = 0.35f;
	/// <summary>
	/// Lifetime given to the slash particle in ShowSwipeEffect.
	/// </summary>
	private const float SWIPE_LINE_LIFE_TIME = 0.2f;

	[SerializeField]
	private LayerMask layerPillarWeakpoint;

	/// <summary>
	/// Stage of the current touch's swipe. None lasts until one axis of movement dominates.
	/// PlayerStart and PlayerOnGoing drive horizontal lane changes, and PillarStart drives vertical
	/// pillar slicing. Reset returns it to None.
	/// </summary>
	private enum ESwipeState
	{
		None,
		PlayerStart,
		PlayerOnGoing,
		PillarStart
	}

	private Point m_SwipeLengthStartPoint;
	private Point m_SwipeLengthEndPoint;
	private Vector3 m_TempVector;

	private Vector2 m_GateSwipeStartPoint;
	private Vector2 m_GateCutStartPoint;
	private List<Point> m_GatePoints;

	private Vector2 m_TouchStartPos;
	private Vector2 m_TouchCurrentPos;
	private Vector2 m_TouchDelta;

	/// <summary>
	/// Anchor for horizontal lane-change steps; it jumps to the finger each time the finger travels
	/// past m_MinMovement.
	/// </summary>
	private Vector2 m_ShipSwipeStartPos;
	/// <summary>
	/// Direction of the last lane change in this touch. All means none has happened yet, so either
	/// direction is accepted.
	/// </summary>
	private TKSwipeDirection m_PreviousSwipeDirection;
	private ESwipeState m_SwipeState;

	private float m_AutoShootTimer;
	private float m_PlayerWeaponLevel;
	private EWeaponType m_WeaponType;

	/// <summary>
	/// Dead zone in screen pixels, used both for telling a tap from a drag and for the size of each
	/// lane-change step.
	/// </summary>
	private float m_MinMovement;

	/// <summary>
	/// True from the first event of a touch until release. It means m_TouchStartPos is valid and
	/// automatic fire may run.
	/// </summary>
	private bool m_PlayerShooting;
	/// <summary>
	/// Pending free shot: set when a touch starts, cleared once any tap is handled, and fired on
	/// release if still set.
	/// </summary>
	private bool m_PlayerFreeShot;
	/// <summary>
	/// Set once the finger leaves the dead zone. It stops automatic fire and the release free shot
	/// for the rest of the touch.
	/// </summary>
	private bool m_PlayerShootDisabled;

	/// <summary>
	/// True until Init has run once. It keeps Init from running again and makes CanUpdate refuse
	/// input.
	/// </summary>
	private bool m_Init = true;

	private Camera m_MenuCamera;
	private Camera m_SceneCamera;

	private WeaponScript m_WeaponLeft;
	private WeaponScript m_WeaponRight;

	/// <summary>
	/// Safe to call repeatedly: Init only does work the first time, while Reset(true) clears firing
	/// and swipe state on every call.
	/// </summary>
	public void Activate()
	{
		Init();
		Reset(true);
	}

	private void Init()
	{
		if (m_Init)
		{
			// Default is 2.5 px. On mobile the dead zone scales with screen density, e.g. 420 dpi
			// gives 420 / 14 = 30 px. Android takes its dpi from GameSettings instead of
			// Screen.dpi.
			m_MinMovement = 2.5f;
			if (GameSettings.MobileDevice)
			{
				float dpi = Screen.dpi;
				if (GameSettings.AndroidDevice)
				{
					dpi = GameSettings.AndroidDPI;
				}
				m_MinMovement = dpi / 14f;
			}

			m_WeaponType = SaveManager.PlayerShip.WeaponType;
			// if level is 0 need to add 1, since factor multiplier is calculated as 'f = 1 + (level * 0.1)'
			m_PlayerWeaponLevel = SaveManager.PlayerShip.GetWeaponLevel(m_WeaponType) + 1;

			// Both cameras are found by object name. The ortho one places touch effects, and the
			// scene one casts rays for pillars.
			m_MenuCamera = GameObject.Find("CameraOrtho").GetComponent<Camera>();
			m_SceneCamera = GameObject.Find("CameraScene").GetComponent<Camera>();

			m_SwipeLengthStartPoint = default(Point);
			m_SwipeLengthEndPoint = default(Point);
			m_TempVector = default(Vector3);

			m_TouchStartPos = default(Vector2);
			m_TouchCurrentPos = default(Vector2);
			m_TouchDelta = default(Vector2);

			m_GateSwipeStartPoint = default(Vector2);
			m_GateCutStartPoint = default(Vector2);
			m_GatePoints = new List<Point>();

			m_PreviousSwipeDirection = TKSwipeDirection.All;

			// The touch pad spans the whole design-time resolution, so every touch on screen
			// reaches it.
			TKRect rect = new TKRect(0, 0, TouchKit.instance.designTimeResolution.x, TouchKit.instance.designTimeResolution.y);
			TKTouchPadRecognizer double_tapRecognizer = new TKTouchPadRecognizer(rect);
			TouchKit.addGestureRecognizer(double_tapRecognizer);
			// Runs on each recognized touch update. Touch logic must run first, because swipe
			// logic reads the delta and current position it has just computed.
			double_tapRecognizer.gestureRecognizedEvent += delegate(TKTouchPadRecognizer obj)
			{
				UpdateTouchLogic(obj);
				UpdateSwipeLogic(obj);
			};
			// On release, a still-pending free shot fires at the start point unless the finger
			// left the dead zone. The firing flags are cleared here, so Reset only needs to clear
			// swipe state.
			double_tapRecognizer.gestureCompleteEvent += delegate
			{
				if (!m_PlayerShootDisabled && m_PlayerFreeShot)
				{
					FreeShotAction(m_TouchStartPos);
				}

				m_AutoShootTimer = 0f;
				m_PlayerShooting = false;
				m_PlayerFreeShot = false;
				m_PlayerShootDisabled = false;

				Reset(false);
			};

			m_Init = false;
		}
	}

	/// <summary>
	/// Automatic fire while the finger holds still. The timer counts down in unscaled time, so
	/// Time.timeScale does not slow it, and at zero TryTapAction fires and restarts it. When plasma
	/// is too hot, TryTapAction leaves the timer alone, so it retries every frame until the weapons
	/// cool.
	/// </summary>
	private void Update()
	{
		float time = Time.unscaledDeltaTime;
		m_AutoShootTimer -= time;
		if (!m_PlayerShootDisabled && m_PlayerShooting && m_AutoShootTimer <= 0f)
		{
			TryTapAction(m_TouchStartPos);
		}
	}

	/// <summary>
	/// includeFire also clears the shooting flags and timer. Swipe state and delta are cleared in
	/// every case.
	/// </summary>
	public void Reset(bool includeFire)
	{
		if (includeFire)
		{
			m_AutoShootTimer = 0f;
			m_PlayerShooting = false;
			m_PlayerFreeShot = false;
			m_PlayerShootDisabled = false;
		}

		m_SwipeState = ESwipeState.None;
		m_PreviousSwipeDirection = TKSwipeDirection.All;

		m_TouchDelta.x = 0f;
		m_TouchDelta.y = 0f;
	}

	private void UpdateTouchLogic(TKTouchPadRecognizer obj)
	{
		m_TouchCurrentPos = obj.touchLocation();

		// Delta is start minus current, so a finger moving left gives a positive x.
		if (m_PlayerShooting)
		{
			m_TouchDelta.x = m_TouchStartPos.x - m_TouchCurrentPos.x;
			m_TouchDelta.y = m_TouchStartPos.y - m_TouchCurrentPos.y;

			if (!m_PlayerShootDisabled)
			{
				// The dead zone is a square, not a circle: leaving it on either axis disables
				// shooting until release. For example, start (500, 300) with 30 px keeps x between
				// 470 and 530.
				if (m_TouchCurrentPos.x < m_TouchStartPos.x - m_MinMovement || m_TouchCurrentPos.x > m_TouchStartPos.x + m_MinMovement || m_TouchCurrentPos.y < m_TouchStartPos.y - m_MinMovement || m_TouchCurrentPos.y > m_TouchStartPos.y + m_MinMovement)
				{
					m_PlayerShootDisabled = true;
				}
			}
		}

		// First event of a touch: record the start, mark a free shot as pending, fire once at
		// once, and begin shooting. Delta stays zero, so this event can never start a swipe.
		if (!m_PlayerShooting)
		{
			m_TouchDelta.x = 0;
			m_TouchDelta.y = 0;
			m_TouchStartPos = m_TouchCurrentPos;

			m_PlayerFreeShot = true;
			TryTapAction(m_TouchStartPos);
			m_PlayerShooting = true;
		}
	}

	/// <summary>
	/// The swipe type is picked once per touch from the dominant axis of the delta. Horizontal
	/// means lane change, and vertical means pillar slicing, which needs at least one active
	/// pillar. Equal magnitudes pick neither.
	/// </summary>
	private void UpdateSwipeLogic(TKTouchPadRecognizer obj)
	{
		if (!CanUpdate())
		{
			return;
		}

		// Swiping left - right
		if (m_SwipeState == ESwipeState.None && Mathf.Abs(m_TouchDelta.x) > Mathf.Abs(m_TouchDelta.y))
		{
			// Returning early leaves the state at None, so the check repeats on every later event
			// of the touch.
			if (Game.Tutorial.Active)
			{
				ETutorialStep step = Game.Tutorial.TutorialStep;
				if (step != ETutorialStep.OrbLeftHint && step != ETutorialStep.OrbRightHint && step != ETutorialStep.TrainHint)
				{
					// Swipe hints not available before Orb hints are finished
					return;
				}
			}

			// The lane-change anchor starts where horizontal intent was detected, not where the
			// touch began.
			m_ShipSwipeStartPos = m_TouchCurrentPos;
			m_SwipeState = ESwipeState.PlayerStart;
		}

		// Swiping up - down
		if (m_SwipeState == ESwipeState.None && Mathf.Abs(m_TouchDelta.y) > Mathf.Abs(m_TouchDelta.x) && Game.EnemyManager.ActivePillars.Count > 0)
		{
			if (Game.Tutorial.Active)
			{
				ETutorialStep step = Game.Tutorial.TutorialStep;
				if (step != ETutorialStep.GateHint)
				{
					// Pillar slice hint is not available before 'InGate' hint is finished
					return;
				}
			}

			// Both gate points start at the touch's start location, so the first collision test
			// covers the whole path from there to the finger.
			m_SwipeState = ESwipeState.PillarStart;
			m_GateSwipeStartPoint = obj.startTouchLocation();
			m_GateCutStartPoint = obj.startTouchLocation();
		}

		// Detect Player swipe
		if (m_SwipeState == ESwipeState.PlayerStart || m_SwipeState == ESwipeState.PlayerOnGoing)
		{
			// Example with 30 px: anchor x 500. At 465 the lane changes left and the anchor moves
			// to 465. At 430 the anchor moves again but no second left change happens. At 470 (>
			// 460) the lane changes right.
			if (m_TouchCurrentPos.x < m_ShipSwipeStartPos.x - m_MinMovement)
			{
				m_SwipeState = ESwipeState.PlayerOnGoing;
				m_ShipSwipeStartPos = m_TouchCurrentPos;
				if (m_PreviousSwipeDirection == TKSwipeDirection.All || m_PreviousSwipeDirection == TKSwipeDirection.Right)
				{
					// Swipe left on commander
					SwipeLeft();
					m_PreviousSwipeDirection = TKSwipeDirection.Left;
				}
			}
			else if (m_TouchCurrentPos.x > m_ShipSwipeStartPos.x + m_MinMovement)
			{
				m_SwipeState = ESwipeState.PlayerOnGoing;
				m_ShipSwipeStartPos = m_TouchCurrentPos;
				if (m_PreviousSwipeDirection == TKSwipeDirection.All || m_PreviousSwipeDirection == TKSwipeDirection.Left)
				{
					// Swipe right on commander
					SwipeRight();
					m_PreviousSwipeDirection = TKSwipeDirection.Right;
				}
			}
		}
		else if (m_SwipeState == ESwipeState.PillarStart)
		{
			// Each event draws a trail particle and tests only the segment since the previous
			// event, because m_GateSwipeStartPoint advances every time.
			ShowSwipeParticle(m_TouchCurrentPos);
			Pillar col = GetCollisionPillar(m_GateSwipeStartPoint, m_TouchCurrentPos);
			m_GateSwipeStartPoint = m_TouchCurrentPos;
			if (col != null)
			{
				// Collision has been detected with the pillar, show asteroid line splitting effect
				ShowSwipeEffect(m_GateCutStartPoint, m_TouchCurrentPos);

				col.SetAutoDestroy(false); // disable auto destruct, gate destruction has been called
				// The cut start advances only on a hit, so the next slash effect spans from this
				// cut to the next one.
				m_GateCutStartPoint = m_TouchCurrentPos;
			}
		}
	}

	/// <summary>
	/// Laser always fires. Plasma fires only while both weapons are cool enough, and other weapon
	/// types never fire here. A handled tap clears the pending free shot.
	/// </summary>
	private void TryTapAction(Vector2 screenPos)
	{
		if (m_WeaponType == EWeaponType.Laser || (m_WeaponType == EWeaponType.Plasma && m_WeaponLeft.CurrentOverheatValue <= WEAPON_OVERHEAT_LIMIT && m_WeaponRight.CurrentOverheatValue <= WEAPON_OVERHEAT_LIMIT))
		{
			if (TapAction(screenPos))
			{
				m_PlayerFreeShot = false;
			}
			SetAutoShootTime();
		}
	}

	/// <summary>
	/// Returns true when the tap needs no free shot: Level.TapAction consumed it, input is gated
	/// off, the tutorial blocks attacks, a target was hit, or the game or level is missing. It
	/// returns false only in active play when no target was hit.
	/// </summary>
	private bool TapAction(Vector2 touchPoint)
	{
		if (Game.Instance != null && Game.Level != null)
		{
// DEBUG START
			if (Game.Level.TapAction())
			{
				// Clicked debug menu, no further actions required
				return true;
			}
// DEBUG END

			if (CanUpdate())
			{
				// Returning true here also clears the pending free shot, so a blocked tutorial tap
				// never becomes a free shot on release.
				if (Game.Tutorial.Active && Game.Tutorial.TutorialStep != ETutorialStep.CarHint)
				{
					// Attacking enemies not available during tutorial steps
					return true;
				}

				m_TempVector.x = touchPoint.x;
				m_TempVector.y = touchPoint.y;

				m_TempVector.z = 0f; // 0 for ortho camera projection
				// False means the tap missed all targets, which leaves the free shot pending for
				// release.
				if (Game.PlayerManager.Player.CheckTargets(m_TempVector))
				{
					return true;
				}
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Uses the same level, Level.TapAction and CanUpdate gates as TapAction but no tutorial check.
	/// It shoots at the point regardless of targets.
	/// </summary>
	private void FreeShotAction(Vector2 touchPoint)
	{
		if (Game.Instance != null && Game.Level != null)
		{
// DEBUG START
			if (Game.Level.TapAction())
			{
				// Clicked debug menu, no further actions required
				return;
			}
// DEBUG END

			if (CanUpdate())
			{
				m_TempVector.x = touchPoint.x;
				m_TempVector.y = touchPoint.y;

				m_TempVector.z = 0f; // 0 for ortho camera projection
				Game.PlayerManager.Player.FreeShoot(m_TempVector);
			}
		}
	}

	/// <summary>
	/// Example: Plasma at saved level 3 is stored as 4, giving 0.2 / (1 + 0.4) ≈ 0.143 s. Laser at
	/// saved level 0 is stored as 1, giving 0.35 / 1.1 ≈ 0.318 s.
	/// </summary>
	private void SetAutoShootTime()
	{
		float time = 0;
		switch (m_WeaponType)
		{
			case EWeaponType.Plasma:
				time = PLASMA_SHOOT_TIME;
				break;
			case EWeaponType.Laser:
				time = LASER_SHOOT_TIME;
				break;
		}

		// Upgrade changes the auto shoot time (more upgrades, shorter the wait between shots)
		m_AutoShootTimer = time / (1 + m_PlayerWeaponLevel * 0.1f);
	}

	/// <summary>
	/// Lane changes happen only while the level allows movement.
	/// </summary>
	private void SwipeLeft()
	{
		if (Game.Level.CanMove)
		{
			Game.PlayerManager.Player.NextLaneToLeft();
		}
	}

	private void SwipeRight()
	{
		if (Game.Level.CanMove)
		{
			Game.PlayerManager.Player.NextLaneToRight();
		}
	}

	/// <summary>
	/// Samples points along the swipe segment and raycasts each through the scene camera. It
	/// returns the first pillar the enemy manager accepts for slicing, or null.
	/// </summary>
	private Pillar GetCollisionPillar(Vector2 startPoint, Vector2 endPoint)
	{
		m_GatePoints.Clear();

		m_SwipeLengthStartPoint.X = startPoint.x;
		m_SwipeLengthStartPoint.Y = startPoint.y;
		m_SwipeLengthEndPoint.X = endPoint.x;
		m_SwipeLengthEndPoint.Y = endPoint.y;

		int points = VectorUtils.GetPointsBetween(m_SwipeLengthStartPoint, m_SwipeLengthEndPoint);
		// -1 means no sample points. Otherwise every entry of the shared VectorUtils.TempPoints
		// buffer is tested in order.
		if (points != -1)
		{
			Point[] tempPoints = VectorUtils.TempPoints;
			for (int i = 0; i < tempPoints.Length; i++)
			{
				m_TempVector.x = (float)tempPoints[i].X;
				m_TempVector.y = (float)tempPoints[i].Y;

				m_TempVector.z = 0f; // 0 for ortho camera projection

				// Using scene camera instead of ortho, because ortho is too slow
				Ray ray = m_SceneCamera.ScreenPointToRay(m_TempVector);

				RaycastHit hit;
				// Only colliders on the weak-point layer within 1000 units count. The collider's
				// parent must carry the ObstacleScript.
				if (Physics.Raycast(ray, out hit, 1000f, layerPillarWeakpoint))
				{
					GameObject obj = hit.collider.gameObject;
					ObstacleScript obstacle = obj.transform.parent.GetComponent<ObstacleScript>();
					if (Game.EnemyManager.IsValidPillarToSlice(obstacle))
					{
						Pillar pillar = obstacle as Pillar;
						return pillar;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Places a trail particle under the touch in ortho-camera world space at depth 10. Nothing
	/// happens if no effect is available.
	/// </summary>
	private void ShowSwipeParticle(Vector2 screenPoint)
	{
		ParticleSystem effect = Game.PrefabTouchEffects.GetTrailEffect();
		if (effect != null)
		{
			m_TempVector.x = screenPoint.x;
			m_TempVector.y = screenPoint.y;
			m_TempVector.z = 0f;
			Vector3 position = m_MenuCamera.ScreenToWorldPoint(m_TempVector);
			position.z = 10f;

			effect.gameObject.transform.position = position;
			effect.gameObject.SetActive(true);
			effect.Play();
		}
	}

	/// <summary>
	/// Both ends go through the ortho camera and are pinned to depth 5. The effect is placed at the
	/// start and turned to face the end.
	/// </summary>
	private void ShowSwipeEffect(Vector2 startPoint, Vector2 endPoint)
	{
		ParticleSystem effect = Game.PrefabTouchEffects.GetSwipeEffect();
		if (effect)
		{
			m_TempVector.x = startPoint.x;
			m_TempVector.y = startPoint.y;
			m_TempVector.z = 0f;
			Vector3 start = m_MenuCamera.ScreenToWorldPoint(m_TempVector);
			m_TempVector.x = endPoint.x;
			m_TempVector.y = endPoint.y;
			m_TempVector.z = 0f;
			Vector3 end = m_MenuCamera.ScreenToWorldPoint(m_TempVector);

			start.z = 5f;
			end.z = 5f;

			m_SwipeLengthStartPoint.X = start.x;
			m_SwipeLengthStartPoint.Y = start.y;
			m_SwipeLengthEndPoint.X = end.x;
			m_SwipeLengthEndPoint.Y = end.y;

			effect.startLifetime = SWIPE_LINE_LIFE_TIME;
			effect.gameObject.transform.position = start;
			effect.gameObject.transform.LookAt(end);
			effect.gameObject.SetActive(true);
			effect.Play();
		}
	}

	/// <summary>
	/// Slots other than Left and Right are ignored.
	/// </summary>
	public void SetWeapon(WeaponScript weapon, EWeaponSlot slot)
	{
		switch (slot)
		{
			case EWeaponSlot.Left:
				m_WeaponLeft = weapon;
				break;
			case EWeaponSlot.Right:
				m_WeaponRight = weapon;
				break;
		}
	}

	/// <summary>
	/// Gate for all gameplay input. It is false before Init, in promo mode, while the scene is
	/// entering or exiting, while paused, during the level intro, or after the player is killed.
	/// </summary>
	private bool CanUpdate()
	{
		if (m_Init)
			return false;

		if (Tuner.PromoMode)
			return false;

		if (Game.Entering || Game.Exiting)
			return false;

		if (Game.Paused)
			return false;

		if (Game.Level.IntroPhase)
			return false;

		if (Game.PlayerManager.PlayerKilled)
			return false;

		return true;
	}
}
