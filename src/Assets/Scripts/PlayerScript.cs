/*
 * Drives the player ship: lane changes, power-up timers, hover motion and tap targeting. Lane
 * input calls SwitchLane, which sets start and goal positions and zeroes two timers;
 * UpdateSwipeStrafe then eases the ship's x toward the goal each frame. Taps go to CheckTargets,
 * which gathers candidates in a square around the touch and picks one by priority, lane and
 * distance. Plasma fires at once; laser targets are queued and handed to idle weapons by
 * UpdateTargetQueue. Init must run before the first Update, and m_TempVector is a shared scratch
 * value whose contents only hold until the next helper writes it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerScript : ShipObject
{
	/// <summary>
	/// Lane the ship is in or moving toward. SwitchLane overwrites it at the start of a transition,
	/// so mid-slide it already names the destination lane.
	/// </summary>
	private ELevelPath m_CurrentPath;

	/// <summary>
	/// SwipeStrafe while a lane slide is running, None once the raw timer reaches the wing time.
	/// TiltStrafe makes lane input and UpdateSwipeStrafe return early; nothing in this class
	/// assigns it.
	/// </summary>
	private EStrafeType m_StrafeType;

	/// <summary>
	/// World positions bounding the current lane slide; only their x is applied to the transform.
	/// </summary>
	private Vector3 m_TransitionStart;

	private Vector3 m_TransitionGoal;

	private Vector3 m_TransitionCurrent;

	/// <summary>
	/// BoxCollider size multiplied per axis by the local scale, e.g. size (2,1,4) at scale
	/// (0.5,1,2) gives (1,1,8); stays zero when no BoxCollider exists.
	/// </summary>
	private Vector3 m_CollisionSize;

	/// <summary>
	/// Raw seconds since the last SwitchLane; drives the strafe-direction reset and the end of
	/// SwipeStrafe.
	/// </summary>
	private float m_TransitionTimer1;

	/// <summary>
	/// Eased progress used as the lerp fraction; it can trail m_TransitionTimer1, so the ship keeps
	/// sliding after the strafe type has ended.
	/// </summary>
	private float m_TransitionTimer2;

	private NudgeObject m_NudgeScript;

	/// <summary>
	/// Laser targets in tap order; entries leave only through RemoveTarget.
	/// </summary>
	private List<ObstacleScript> m_TargetQueue;

	/// <summary>
	/// Scratch lists reused on every tap so candidate gathering does not allocate new lists.
	/// </summary>
	private List<ObstacleScript> m_TempTargets1;

	private List<ObstacleScript> m_TempTargets2;

	private List<ObstacleScript> m_TempTargets3;

	private bool m_MagnetActive;

	/// <summary>
	/// Seconds of magnet left; counts down only while the level state is LevelProgress.
	/// </summary>
	private float m_MagnetTime;

	private bool m_MultiplierActive;

	private float m_MultiplierPercent;

	private float m_MultiplierTime;

	/// <summary>
	/// Traveled-distance length of the shield; -1000 marks the shield as off, together with
	/// m_ShieldStartDistance.
	/// </summary>
	private int m_ShieldActiveDistance;

	private int m_ShieldStartDistance;

	private bool m_ShieldActive;

	private bool m_Invulnerable;

	/// <summary>
	/// Seconds of invulnerability left; -100 means untimed, so only DisableInvulnerability ends it.
	/// </summary>
	private float m_InvulnerableTime;

	/// <summary>
	/// Slide length for the intro, twice the level-0 Dodge upgrade value; m_WingTime holds the
	/// value for the current upgrade level.
	/// </summary>
	private float m_IntroWingTime;

	private float m_WingTime;

	/// <summary>
	/// Side of the square around a tap within which targets count, in HUD-camera world units; see
	/// IsInsideTargetArea.
	/// </summary>
	private float m_TargetAreaSize;

	private bool m_OverChargeBerserk;

	public Vector3 CollisionSize
	{
		get { return m_CollisionSize; }
	}

	/// <summary>
	/// True while either timed or untimed invulnerability or the shield is on.
	/// </summary>
	public bool Protected
	{
		get { return m_Invulnerable || m_ShieldActive; }
	}

	public ELevelPath CurrentPath
	{
		get { return m_CurrentPath; }
	}

	public bool MagnetActive
	{
		get { return m_MagnetActive; }
		// Pushes the new state to every orb and crate that is active at the moment of the set,
		// magnetizing them toward this ship or releasing them.
		set
		{
			m_MagnetActive = value;
			var tOrbs = Game.OrbManager.ActiveOrbs;
			var tCrates = Game.EnemyManager.ActiveCrates;
			for (int i = 0; i < tOrbs.Count; i++)
			{
				if (m_MagnetActive)
				{
					tOrbs[i].SetMagnetized(gameObject);
				}
				else
				{
					tOrbs[i].RemoveMagnetized();
				}
			}
			for (int i = 0; i < tCrates.Count; i++)
			{
				if (m_MagnetActive)
				{
					tCrates[i].SetMagnetized(gameObject);
				}
				else
				{
					tCrates[i].RemoveMagnetized();
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 whenever the multiplier is off, so a stale percent is never reported after it
	/// expires.
	/// </summary>
	public float MultiplierPercent
	{
		get
		{
			if (m_MultiplierActive)
			{
				return m_MultiplierPercent;
			}
			return 0.0f;
		}
	}

	public bool ShieldActive
	{
		get { return m_ShieldActive; }
		set { m_ShieldActive = value; }
	}

	public bool OverChargeBerserk
	{
		set { m_OverChargeBerserk = value; }
	}

	/// <summary>
	/// Object setup runs once behind m_Initialized; SetAttributes and Reset run on every call, so a
	/// changed Dodge upgrade is re-read each time the ship is reinitialized.
	/// </summary>
	public override void Init()
	{
		if (!m_Initialized)
		{
			base.Init();
			GameObject tChildObject = ObjectUtils.GetChildObject(gameObject, "ShipObject");
			// SetNudge and EnableNudge forward to this component on the child named "ShipObject".
			m_NudgeScript = tChildObject.GetComponent<NudgeObject>();
			m_ShipOwner = EShipOwner.Player;
			m_TargetQueue = new List<ObstacleScript>();
			m_TempTargets1 = new List<ObstacleScript>();
			m_TempTargets2 = new List<ObstacleScript>();
			m_TempTargets3 = new List<ObstacleScript>();
			m_CollisionSize = Vector3.zero;
			var tBoxCollider = gameObject.GetComponent<BoxCollider>();
			if (tBoxCollider != null)
			{
				m_CollisionSize = tBoxCollider.size;
				Vector3 tTransformScale = gameObject.transform.localScale;
				m_CollisionSize.x *= tTransformScale.x;
				m_CollisionSize.y *= tTransformScale.y;
				m_CollisionSize.z *= tTransformScale.z;
			}
			// Desktop uses a fixed 35; mobile derives the size from screen density, e.g. 326 dpi
			// gives about 108.7. Android uses the DPI value from GameSettings instead of
			// Screen.dpi.
			m_TargetAreaSize = 35.0f;
			if (GameSettings.MobileDevice)
			{
				var tDpi = Screen.dpi;
				if (GameSettings.AndroidDevice)
				{
					tDpi = GameSettings.AndroidDPI;
				}
				m_TargetAreaSize = tDpi / 3.0f;
			}
		}
		SetAttributes();
		Reset();
	}

	protected override void Reset()
	{
		base.Reset();
		m_HoverTimeY = 0.55f;
		m_HoverTimeZ = 0.8f;
		m_ShieldActiveDistance = -1000;
		m_ShieldStartDistance = -1000;
		m_EnableHoverX = true;
		m_TransitionStart = Vector3.zero;
		m_TransitionGoal = Vector3.zero;
		m_TransitionCurrent = Vector3.zero;
		m_TempVector = Vector3.zero;
		// Both timers start at the full wing time, so the first UpdateSwipeStrafe sees a finished
		// slide (fraction 1) and pins x to the zero goal, which is the middle lane.
		float tWingTime = m_WingTime;
		if (Game.Intro)
		{
			tWingTime = m_IntroWingTime;
		}
		m_TransitionTimer1 = tWingTime;
		m_TransitionTimer2 = tWingTime;
		// m_LocalPosition caches the zeroed position as the base that UpdateHoverX offsets from.
		m_MyTransform.localPosition = Vector3.zero;
		m_LocalPosition = m_MyTransform.localPosition;
		m_CurrentPath = ELevelPath.Middle;
		DisableShield();
		DisableMagnet();
		DisableMultiplier();
	}

	/// <summary>
	/// Targeting work runs only when the base update reports the ship as live this frame.
	/// </summary>
	protected override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		UpdateTargetQueue();
		UpdateOverChargeBerserk();
		return true;
	}

	/// <summary>
	/// Turns off power-ups and their UI objects, clears buffered input, then deactivates the ship.
	/// SetDestroyed depends on this, since a disabled ship returns early there.
	/// </summary>
	public override void Clear()
	{
		DisableShield();
		DisableMagnet();
		DisableMultiplier();
		Input.ResetInputAxes();
		base.Clear();
		gameObject.SetActive(false);
	}

	public void SetNudge(float maxTime, float nudgeX, float nudgeY, float nudgeZ)
	{
		m_NudgeScript.SetNudge(maxTime, nudgeX, nudgeY, nudgeZ);
	}

	public void EnableNudge()
	{
		m_NudgeScript.EnableNudge();
	}

	/// <summary>
	/// Returns null when no weapon has been set yet or when the slot's index is outside the array.
	/// </summary>
	public GameObject GetWeaponObject(EWeaponSlot slot)
	{
		int tValue = (int)slot;
		if (m_WeaponObject != null && m_WeaponObject.Length > tValue)
		{
			return m_WeaponObject[tValue];
		}
		return null;
	}

	public void EnableMagnet(float time)
	{
		EnableMagnet(time, true);
	}

	/// <summary>
	/// Overwrites the remaining time instead of adding to it; effect controls only the visible
	/// magnet object, not the pull itself.
	/// </summary>
	public void EnableMagnet(float time, bool effect)
	{
		if (effect)
		{
			Game.PlayerManager.ShowMagnetObject();
		}
		m_MagnetTime = time;
		MagnetActive = true;
	}

	/// <summary>
	/// Hides the magnet object and releases orbs and crates even if the magnet was not on.
	/// </summary>
	public void DisableMagnet()
	{
		Game.PlayerManager.HideMagnetObject();
		MagnetActive = false;
	}

	public void EnableMultiplier(float percent, float time)
	{
		m_MultiplierPercent = percent;
		m_MultiplierTime = time;
		m_MultiplierActive = true;
		Game.PlayerManager.ShowMultiplierObject();
	}

	public void EnableShield(int activeDistance)
	{
		EnableShield(activeDistance, true);
	}

	/// <summary>
	/// Shield frequency restarts at 1 and the start distance is captured now, so the shield lasts
	/// activeDistance units from this point. effect only controls the screen effect and the shield
	/// object.
	/// </summary>
	public void EnableShield(int activeDistance, bool effect)
	{
		Game.PlayerManager.UpdateShieldFrequency(1.0f);
		m_ShieldStartDistance = Game.Level.TraveledDistance;
		m_ShieldActiveDistance = activeDistance;
		ShieldActive = true;
		if (effect)
		{
			Game.PlayerManager.ActivateScreenEffect(EScreenEffect.Shield, true);
			Game.PlayerManager.ShowShieldObject();
		}
	}

	/// <summary>
	/// The -100 sentinel stops UpdateMovement from counting this down.
	/// </summary>
	public void EnableInvulnerability()
	{
		m_Invulnerable = true;
		m_InvulnerableTime = -100;
	}

	public void EnableInvulnerability(float time)
	{
		m_Invulnerable = true;
		m_InvulnerableTime = time;
	}

	/// <summary>
	/// Only ends the untimed mode; a timed invulnerability runs out on its own in UpdateMovement.
	/// </summary>
	public void DisableInvulnerability()
	{
		if (m_InvulnerableTime == -100)
		{
			m_Invulnerable = false;
		}
	}

	private void DisableMultiplier()
	{
		m_MultiplierActive = false;
		Game.PlayerManager.HideMultiplierObject();
	}

	/// <summary>
	/// The screen effect, the music resume and the distance reset happen only if a shield was on.
	/// Hiding the object and clearing the flag always happen, so Reset and Clear can call this
	/// freely.
	/// </summary>
	public void DisableShield()
	{
		if (ShieldActive)
		{
			Game.PlayerManager.ActivateScreenEffect(EScreenEffect.Shield, false);
			if (!Game.Exiting)
			{
				Game.SoundManager.ResumeLevelMusic(false);
			}
			m_ShieldActiveDistance = -1000;
			m_ShieldStartDistance = -1000;
		}
		Game.PlayerManager.HideShieldObject();
		ShieldActive = false;
	}

	/// <summary>
	/// Removes only the first queue entry that matches the obstacle's ObstacleScript; does nothing
	/// if it is not queued.
	/// </summary>
	public void RemoveTarget(GameObject obstacle)
	{
		ObstacleScript tObstacleScript = obstacle.GetComponent<ObstacleScript>();
		for (int i = 0; i < m_TargetQueue.Count; i++)
		{
			if (m_TargetQueue[i] == tObstacleScript)
			{
				m_TargetQueue.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Reads the saved ship's Dodge slot level and uses that upgrade's EffectValue as the
	/// lane-change duration in seconds.
	/// </summary>
	private void SetAttributes()
	{
		ShipHull tPlayerShip = SaveManager.PlayerShip;
		int tLevel = tPlayerShip.GetSlotLevel(EShipSlot.Dodge);
		ShipUpgrade tUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Dodge, tLevel);
		m_WingTime = tUpgrade.EffectValue;
		tUpgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Dodge, 0);
		m_IntroWingTime = tUpgrade.EffectValue * 2;
	}

	private bool ShieldProtection()
	{
		if (m_ShieldActive)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only when the ship's lane is the given lane and its x is within a quarter of the right
	/// lane's x of that lane. E.g. with the right lane at x=4 the margin is 1: Right needs x ≥ 3,
	/// Middle needs −1 ≤ x ≤ 1, and Left needs x ≤ (left lane x + 1).
	/// </summary>
	public bool IsCloseToLane(ELevelPath path)
	{
		if (m_CurrentPath != path)
		{
			return false;
		}
		float tPath = Game.Level.GetLevelPathX(path);
		float tReference = Game.Level.GetLevelPathX(ELevelPath.Right) - 0.75f * Game.Level.GetLevelPathX(ELevelPath.Right);
		float tPosX = m_MyTransform.position.x;
		switch (path)
		{
			case ELevelPath.Left:
				return tPosX <= (tPath + tReference);
			case ELevelPath.Right:
				return tPosX >= (tPath - tReference);
			case ELevelPath.Middle:
				return tPosX >= (-tReference) && tPosX <= tReference;
		}
		return false;
	}

	public void MoveToCenterLane()
	{
		MoveToCenterLane(false);
	}

	/// <summary>
	/// Moves from either outer lane to the middle; does nothing in the middle lane. forced skips
	/// the tutorial's lane permission check.
	/// </summary>
	public void MoveToCenterLane(bool forced)
	{
		switch (m_CurrentPath)
		{
			case ELevelPath.Left:
				if (forced || !Game.Tutorial.Active || (Game.Tutorial.Active && Game.Tutorial.IsAllowedLane(ELevelPath.Middle)))
				{
					SwitchLane(ELevelPath.Middle);
					SwitchStrafeDirection(EStrafeDirection.Right);
				}
				break;
			case ELevelPath.Right:
				if (forced || !Game.Tutorial.Active || (Game.Tutorial.Active && Game.Tutorial.IsAllowedLane(ELevelPath.Middle)))
				{
					SwitchLane(ELevelPath.Middle);
					SwitchStrafeDirection(EStrafeDirection.Left);
				}
				break;
		}
	}

	/// <summary>
	/// Ignored during tilt strafing or overcharge. From Middle it goes Left, from Right it goes
	/// Middle, and from Left nothing happens; the tutorial may veto the target lane.
	/// </summary>
	public void NextLaneToLeft()
	{
		if (m_StrafeType == EStrafeType.TiltStrafe)
		{
			return;
		}
		if (Game.PlayerManager.OverCharge)
		{
			return;
		}
		switch (m_CurrentPath)
		{
			case ELevelPath.Middle:
				if (!Game.Tutorial.Active || (Game.Tutorial.Active && Game.Tutorial.IsAllowedLane(ELevelPath.Left)))
				{
					SwitchLane(ELevelPath.Left);
					SwitchStrafeDirection(EStrafeDirection.Left);
				}
				break;
			case ELevelPath.Right:
				if (!Game.Tutorial.Active || (Game.Tutorial.Active && Game.Tutorial.IsAllowedLane(ELevelPath.Middle)))
				{
					SwitchLane(ELevelPath.Middle);
					SwitchStrafeDirection(EStrafeDirection.Left);
				}
				break;
		}
	}

	/// <summary>
	/// Mirror of NextLaneToLeft: Middle goes Right, Left goes Middle, and Right does nothing.
	/// </summary>
	public void NextLaneToRight()
	{
		if (m_StrafeType == EStrafeType.TiltStrafe)
		{
			return;
		}
		if (Game.PlayerManager.OverCharge)
		{
			return;
		}
		switch (m_CurrentPath)
		{
			case ELevelPath.Middle:
				if (!Game.Tutorial.Active || (Game.Tutorial.Active && Game.Tutorial.IsAllowedLane(ELevelPath.Right)))
				{
					SwitchLane(ELevelPath.Right);
					SwitchStrafeDirection(EStrafeDirection.Right);
				}
				break;
			case ELevelPath.Left:
				if (!Game.Tutorial.Active || (Game.Tutorial.Active && Game.Tutorial.IsAllowedLane(ELevelPath.Middle)))
				{
					SwitchLane(ELevelPath.Middle);
					SwitchStrafeDirection(EStrafeDirection.Right);
				}
				break;
		}
	}

	/// <summary>
	/// Starts from the ship's current position, so a lane change made mid-slide continues smoothly
	/// from where the ship is. The middle goal is always x=0.
	/// </summary>
	private void SwitchLane(ELevelPath nextLane)
	{
		if (m_CurrentPath == nextLane)
		{
			return;
		}
		m_TransitionStart = m_MyTransform.position;
		m_TransitionGoal = m_MyTransform.position;
		switch (nextLane)
		{
			case ELevelPath.Left:
				m_TransitionGoal.x = Game.Level.GetLevelPathX(ELevelPath.Left);
				break;
			case ELevelPath.Middle:
				m_TransitionGoal.x = 0;
				break;
			case ELevelPath.Right:
				m_TransitionGoal.x = Game.Level.GetLevelPathX(ELevelPath.Right);
				break;
		}
		m_TransitionTimer1 = 0.0f;
		m_TransitionTimer2 = 0.0f;
		// Managers are told about the lane being left, so this must run before m_CurrentPath is
		// overwritten below.
		Game.EnemyManager.PlayerLaneChange(m_CurrentPath);
		Game.LaneWarningManager.PlayerLaneChange(m_CurrentPath);
		if (Game.Tutorial.Active)
		{
			Game.Tutorial.LaneChange();
		}
		m_CurrentPath = nextLane;
		m_StrafeType = EStrafeType.SwipeStrafe;
	}

	/// <summary>
	/// Returns true when the ship is already disabled or is destroyed now, and false when it
	/// survives. Cheat invincibility, invulnerability and the shield are checked in that order, and
	/// none of them is used up by the hit.
	/// </summary>
	public bool SetDestroyed(string byWhat)
	{
		if (!enabled)
		{
			return true;
		}
		if (Tuner.CheatInvincible)
		{
			return false;
		}
		if (m_Invulnerable)
		{
			return false;
		}
		if (ShieldProtection())
		{
			return false;
		}
		RemoveAllTargetIndicators();
		Game.SetPlayerDestroyedSpeed();
		Game.ParticleManager.PlayExplosionShip(gameObject);
		// The top drone is only sent away if it is appearing or already in normal flight.
		var tTopDrone = Game.PlayerManager.TopDrone;
		if ((tTopDrone.MovementState == WeaponScript.EMovementState.Appear) ||
			(tTopDrone.MovementState == WeaponScript.EMovementState.Normal))
		{
			tTopDrone.GoAway(false);
		}
		if (Game.SoundManager.IsSilentMusic())
		{
			Game.SoundManager.SetSilentMusic(false);
		}
		Game.SoundManager.PlayExplosionPlayer();
		// Fades out whichever music track is playing, checking main before secondary.
		if (Game.SoundManager.IsPlayingMusicMain)
		{
			Game.SoundManager.SetFadeOutMain(EMusicFadeTime.VerySlow);
		}
		else if (Game.SoundManager.IsPlayingMusicSecondary)
		{
			Game.SoundManager.SetFadeOutSecondary(EMusicFadeTime.VerySlow);
		}
		Game.PlayerManager.ActivateScreenEffect(EScreenEffect.RiskyDodge, false);
		Game.PlayerManager.PlayerKilled = true;
		Game.PlayerManager.KilledBy = byWhat;
		Game.CameraShake.SetPlayerExplosionShake();
		Game.Level.SetResurrectMenu(Game.Tutorial.Active);
		// Clear runs last so the effects above are started while the ship is still active.
		Clear();
		return true;
	}

	/// <summary>
	/// Builds three-entry arrays on first use, so each slot's integer value must be 0, 1 or 2. The
	/// weapon's slot and its owning transform are set right after it is stored.
	/// </summary>
	public void SetWeapon(EWeaponSlot slot, GameObject weaponObject)
	{
		if (m_WeaponScript == null)
		{
			int tCount = 3;
			m_WeaponScript = new WeaponScript[tCount];
		}
		if (m_WeaponObject == null)
		{
			int tCount = 3;
			m_WeaponObject = new GameObject[tCount];
		}
		int tValue = (int)slot;
		m_WeaponObject[tValue] = weaponObject;
		m_WeaponScript[tValue] = weaponObject.GetComponent<WeaponScript>();
		m_WeaponScript[tValue].Slot = slot;
		m_WeaponScript[tValue].SetData(gameObject.transform);
	}

	/// <summary>
	/// Stops each non-null weapon; expects SetWeapon to have run at least once, since the array is
	/// not created here.
	/// </summary>
	public void SetHyperDrive()
	{
		for (int i = 0; i < m_WeaponScript.Length; i++)
		{
			if (m_WeaponScript[i] != null)
			{
				m_WeaponScript[i].Stop();
			}
		}
	}

	/// <summary>
	/// Does nothing during a swipe slide. For other strafe types it stops strafing once x reaches
	/// the outer lane's x in the current direction.
	/// </summary>
	protected override void CheckBorders()
	{
		if (m_StrafeType == EStrafeType.SwipeStrafe)
		{
			return;
		}
		if (m_StrafeDirection == EStrafeDirection.Left)
		{
			if (m_MyTransform.position.x <= Game.Level.GetLevelPathX(ELevelPath.Left))
			{
				SwitchStrafeDirection(EStrafeDirection.None);
			}
		}
		else if (m_StrafeDirection == EStrafeDirection.Right)
		{
			if (m_MyTransform.position.x >= Game.Level.GetLevelPathX(ELevelPath.Right))
			{
				SwitchStrafeDirection(EStrafeDirection.None);
			}
		}
	}

	/// <summary>
	/// Intentionally does nothing in any case, which replaces the base class behaviour.
	/// </summary>
	protected override void CheckStrafe()
	{
		if (GameSettings.MobileDevice && m_StrafeType == EStrafeType.TiltStrafe)
		{
		}
	}

	/// <summary>
	/// Yaw goal is zeroed before the base movement, and the swipe slide runs after it so its x wins
	/// for this frame. Invulnerability counts down in every level state, the other power-ups only
	/// during LevelProgress.
	/// </summary>
	protected override void UpdateMovement()
	{
		SetRotateYGoal(0.0f);
		base.UpdateMovement();
		UpdateSwipeStrafe();
		if (m_Invulnerable && m_InvulnerableTime > -100)
		{
			m_InvulnerableTime -= Time.deltaTime;
			if (m_InvulnerableTime <= 0.0f)
			{
				m_Invulnerable = false;
			}
		}
		if (Game.Level.LevelState == ELevelState.LevelProgress)
		{
			if (MagnetActive)
			{
				m_MagnetTime -= Time.deltaTime;
				if (m_MagnetTime <= 0.0f)
				{
					DisableMagnet();
				}
			}
			if (m_MultiplierActive)
			{
				m_MultiplierTime -= Time.deltaTime;
				if (m_MultiplierTime <= 0.0f)
				{
					DisableMultiplier();
				}
			}
			if (ShieldActive)
			{
				// Shield frequency grows linearly with distance covered. E.g. with activeDistance
				// 500, 250 units gives 1 + 0.5·14 = 8; at 500 or more the distance clamps,
				// frequency is 15, and the shield turns off.
				int tDistance = Game.Level.TraveledDistance - m_ShieldStartDistance;
				if (tDistance > m_ShieldActiveDistance)
				{
					tDistance = m_ShieldActiveDistance;
				}
				float tFrequency = ((1.0f + (((float)tDistance / (float)m_ShieldActiveDistance) * 14)));
				Game.PlayerManager.UpdateShieldFrequency(tFrequency);
				if (tDistance == m_ShieldActiveDistance)
				{
					DisableShield();
				}
			}
		}
	}

	/// <summary>
	/// Runs every frame outside tilt strafing; once a slide is done the fraction stays 1, which
	/// keeps x pinned to the goal lane.
	/// </summary>
	private void UpdateSwipeStrafe()
	{
		if (m_StrafeType == EStrafeType.TiltStrafe)
		{
			return;
		}
		float tWingTime = m_WingTime;
		if (Game.Intro)
		{
			tWingTime = m_IntroWingTime;
		}
		m_TransitionTimer1 += Time.deltaTime;
		// E.g. with a wing time of 0.4 s the strafe direction (and its tilt) is cleared at 0.2 s.
		if (m_TransitionTimer1 >= (tWingTime / 2.0f) && m_StrafeDirection != EStrafeDirection.None)
		{
			SwitchStrafeDirection(EStrafeDirection.None);
		}
		// Outside the intro, after 75% of the wing time the eased timer advances by a shrinking
		// factor 1 − timer2/wing, floored at 0.05. E.g. timer2 = 0.3 of 0.4 gives a factor of
		// 0.25, so the slide decelerates into the lane.
		if (!Game.Intro && m_TransitionTimer1 >= (tWingTime * 0.75f))
		{
			float tTempTime = 1.0f - m_TransitionTimer2 / tWingTime;
			if (tTempTime < 0.05f)
			{
				tTempTime = 0.05f;
			}
			m_TransitionTimer2 += Time.deltaTime * tTempTime;
		}
		else
		{
			m_TransitionTimer2 += Time.deltaTime;
		}
		if (m_TransitionTimer1 >= tWingTime)
		{
			m_StrafeType = EStrafeType.None;
		}
		// Clamped so the lerp fraction never passes 1.
		if (m_TransitionTimer2 > tWingTime)
		{
			m_TransitionTimer2 = tWingTime;
		}
		m_TransitionCurrent = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 / tWingTime);
		m_TempVector = m_MyTransform.position;
		m_TempVector.x = m_TransitionCurrent.x;
		m_MyTransform.position = m_TempVector;
	}

	protected override void UpdateStrafeVelocity()
	{
		if (GameSettings.MobileDevice && m_StrafeType == EStrafeType.TiltStrafe)
		{
		}
	}

	/// <summary>
	/// The timer grows each frame and is capped at 2 s when not strafing or 1.5 s while strafing.
	/// The lerp fraction therefore rises to 1, so the angle eases onto m_StrafeAngleGoal. The
	/// current Y rotation is added to yaw before the rotation is applied.
	/// </summary>
	protected override void UpdateStrafeAngle()
	{
		m_StrafeAngleTimer += Time.deltaTime;
		if (m_StrafeDirection == EStrafeDirection.None)
		{
			if (m_StrafeAngleTimer > 2.0f)
			{
				m_StrafeAngleTimer = 2.0f;
			}
			m_StrafeAnglePos = Vector3.Lerp(m_StrafeAnglePos, m_StrafeAngleGoal, m_StrafeAngleTimer / 2.0f);
		}
		else
		{
			if (m_StrafeAngleTimer > 1.5f)
			{
				m_StrafeAngleTimer = 1.5f;
			}
			m_StrafeAnglePos = Vector3.Lerp(m_StrafeAnglePos, m_StrafeAngleGoal, m_StrafeAngleTimer / 1.5f);
		}
		m_TempVector = m_StrafeAnglePos;
		m_TempVector.y += m_RotationYCurrent.x;
		m_MyTransform.localRotation = Quaternion.Euler(m_TempVector.x, m_TempVector.y, m_TempVector.z);
	}

	/// <summary>
	/// Intentionally empty: the player never changes height while strafing.
	/// </summary>
	protected override void UpdateStrafeHeight()
	{
	}

	/// <summary>
	/// Only the Y and Z bobbing run from here.
	/// </summary>
	protected override void UpdateHover()
	{
		UpdateHoverY();
		UpdateHoverZ();
	}

	/// <summary>
	/// Offsets the cached base position rather than the current one, so the curve value never
	/// accumulates.
	/// </summary>
	protected override void UpdateHoverX()
	{
		if (!m_EnableHoverX)
		{
			return;
		}
		m_HoverTimerX += Time.deltaTime;
		m_TempVector = m_LocalPosition;
		m_TempVector.x += hoverCurveX.Evaluate(m_HoverTimerX);
		m_MyTransform.localPosition = m_TempVector;
	}

	/// <summary>
	/// UpdatePingPongCurveTime returns its timer in m_TempVector.x and its next target in
	/// m_TempVector.y. Both must be read before m_TempVector is reused on the following lines.
	/// </summary>
	protected override void UpdateHoverY()
	{
		UpdatePingPongCurveTime(m_HoverTimerY, m_HoverTimeY, 0.55f);
		m_HoverTimerY = m_TempVector.x;
		m_HoverTimeY = m_TempVector.y;
		m_TempVector = m_MyTransform.localPosition;
		m_TempVector.y = hoverCurveY.Evaluate(m_HoverTimerY);
		m_MyTransform.localPosition = m_TempVector;
	}

	protected override void UpdateHoverZ()
	{
		UpdatePingPongCurveTime(m_HoverTimerZ, m_HoverTimeZ, 0.8f);
		m_HoverTimerZ = m_TempVector.x;
		m_HoverTimeZ = m_TempVector.y;
		m_TempVector = m_MyTransform.localPosition;
		m_TempVector.z = hoverCurveZ.Evaluate(m_HoverTimerZ);
		m_MyTransform.localPosition = m_TempVector;
	}

	/// <summary>
	/// Moves the timer toward maxTime and swaps the target at each end: rising to maxTime switches
	/// the target to 0, and falling to 0 switches it back to maxValue. Speed gains 5% per level
	/// above 1, e.g. level 3 moves deltaTime × 1.1. Results go out through m_TempVector, since the
	/// parameters are passed by value.
	/// </summary>
	private void UpdatePingPongCurveTime(float timer, float maxTime, float maxValue)
	{
		if (timer < maxTime)
		{
			if (Game.Level.CurrentLevel > 1)
			{
				timer += Time.deltaTime + (Time.deltaTime * (Game.Level.CurrentLevel - 1) * 0.05f);
			}
			else
			{
				timer += Time.deltaTime;
			}
			if (timer >= maxTime)
			{
				timer = maxTime;
				maxTime = 0.0f;
			}
		}
		else
		{
			if (Game.Level.CurrentLevel > 1)
			{
				timer -= Time.deltaTime + (Time.deltaTime * (Game.Level.CurrentLevel - 1) * 0.05f);
			}
			else
			{
				timer -= Time.deltaTime;
			}
			if (timer <= maxTime)
			{
				timer = maxTime;
				maxTime = maxValue;
			}
		}
		m_TempVector = Vector3.zero;
		m_TempVector.x = timer;
		m_TempVector.y = maxTime;
	}

	/// <summary>
	/// True when the obstacle is in a lane adjacent to the player's, or is a train in the player's
	/// own lane. E.g. a Left obstacle matches a Middle player, but never a Right one.
	/// </summary>
	public bool IsNextToPlayer(ObstacleScript script)
	{
		ELevelPath tLane = script.ObjectPath;
		EObstacleType tType = script.ObstacleType;
		switch (tLane)
		{
			case ELevelPath.Left:
				if ((tType == EObstacleType.Train && m_CurrentPath == ELevelPath.Left) || m_CurrentPath == ELevelPath.Middle)
				{
					return true;
				}
				break;
			case ELevelPath.Right:
				if ((tType == EObstacleType.Train && m_CurrentPath == ELevelPath.Right) || m_CurrentPath == ELevelPath.Middle)
				{
					return true;
				}
				break;
			case ELevelPath.Middle:
				if ((tType == EObstacleType.Train && m_CurrentPath == ELevelPath.Middle) || m_CurrentPath == ELevelPath.Left || m_CurrentPath == ELevelPath.Right)
				{
					return true;
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// Checks the obstacle's OrthoPosition against a square centred on m_TempVector, which
	/// CheckTargets sets to the tap point just before. E.g. a size of 35 accepts x and y within
	/// ±17.5 of the tap.
	/// </summary>
	private bool IsInsideTargetArea(ObstacleScript script)
	{
		var tDistance = m_TargetAreaSize / 2.0f;
		Vector3 tOrthoPos = script.OrthoPosition;
		if (tOrthoPos.x >= (m_TempVector.x - tDistance) && tOrthoPos.x <= (m_TempVector.x + tDistance))
		{
			if (tOrthoPos.y >= (m_TempVector.y - tDistance) && tOrthoPos.y <= (m_TempVector.y + tDistance))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// While overcharged with berserk set and plasma equipped, fires each frame at a random point
	/// (x −550..550, y −100..1000, z at the far clip plane). The right weapon is tried first and
	/// the left weapon only if the right one is busy.
	/// </summary>
	private void UpdateOverChargeBerserk()
	{
		if (!Game.PlayerManager.OverCharge || !m_OverChargeBerserk)
		{
			return;
		}
		WeaponScript tScript = GetWeaponScript(EWeaponSlot.Left);
		EWeaponType tType = tScript.WeaponType;
		if (tType == EWeaponType.Plasma)
		{
			m_TempVector.x = UnityEngine.Random.Range(-550.0f, 550.0f);
			m_TempVector.y = UnityEngine.Random.Range(-100.0f, 1000.0f);
			m_TempVector.z = Game.SceneCameraMain.farClipPlane;
			tScript = GetWeaponScript(EWeaponSlot.Right);
			if (!tScript.WaitForShot && tScript.IsFree())
			{
				tScript.TargetFree(m_TempVector, false);
			}
			else
			{
				tScript = GetWeaponScript(EWeaponSlot.Left);
				if (!tScript.WaitForShot && tScript.IsFree())
				{
					tScript.TargetFree(m_TempVector, false);
				}
			}
		}
	}

	/// <summary>
	/// Returns true only when a target was accepted. Thieves and free-bubble pickups are always
	/// gathered; an enemy type is gathered only if IsValidTarget allows it, and laser also requires
	/// CanBeTargeted. The chosen target is then picked in three passes.
	/// </summary>
	public bool CheckTargets(Vector3 screenPoint)
	{
		if (Game.PopUpManager.Visible())
		{
			return false;
		}
		if (!Game.Level.CanShoot)
		{
			return false;
		}
		if (Game.PlayerManager.HudVisible && Game.PlayerManager.ValidTouchPoint(screenPoint))
		{
			m_TempTargets1.Clear();
			m_TempTargets2.Clear();
			m_TempTargets3.Clear();
			// Tap point in HUD-camera space; every IsInsideTargetArea call below compares against
			// it.
			m_TempVector = Game.HudCamera.ScreenToWorldPoint(screenPoint);
			WeaponScript tScript = GetWeaponScript(EWeaponSlot.Left);
			EWeaponType tType = tScript.WeaponType;
			int i = 0;
			{
				List<CopterThief> tActiveThiefs = Game.PickupManager.ActiveThiefs;
				List<Pickup> tActivePickups = Game.PickupManager.ActivePickups;
				i = 0;
				for (; i < tActiveThiefs.Count; i++)
				{
					CopterThief tScriptTemp = tActiveThiefs[i];
					if (IsInsideTargetArea(tScriptTemp))
					{
						m_TempTargets1.Add(tScriptTemp);
					}
				}
				i = 0;
				for (; i < tActivePickups.Count; i++)
				{
					Pickup tScriptTemp = tActivePickups[i];
					if (tScriptTemp.FreeBubble)
					{
						if (IsInsideTargetArea(tScriptTemp))
						{
							m_TempTargets1.Add(tScriptTemp);
						}
					}
				}
			}
			{
				if (IsValidTarget(EObstacleType.Car))
				{
					List<Car> tActiveCars = Game.EnemyManager.ActiveCars;
					i = 0;
					for (; i < tActiveCars.Count; i++)
					{
						Car tScriptTemp = tActiveCars[i];
						if (tType == EWeaponType.Plasma)
						{
							if (IsInsideTargetArea(tScriptTemp))
							{
								m_TempTargets1.Add(tScriptTemp);
							}
						}
						else if (tType == EWeaponType.Laser)
						{
							if (tScriptTemp.CanBeTargeted())
							{
								if (IsInsideTargetArea(tScriptTemp))
								{
									m_TempTargets1.Add(tScriptTemp);
								}
							}
						}
					}
				}
				if (IsValidTarget(EObstacleType.Copter))
				{
					List<Copter> tActiveCopters = Game.EnemyManager.ActiveCopters;
					i = 0;
					for (; i < tActiveCopters.Count; i++)
					{
						Copter tScriptTemp = tActiveCopters[i];
						if (tType == EWeaponType.Plasma)
						{
							if (IsInsideTargetArea(tScriptTemp))
							{
								m_TempTargets1.Add(tScriptTemp);
							}
						}
						else if (tType == EWeaponType.Laser)
						{
							if (tScriptTemp.CanBeTargeted())
							{
								if (IsInsideTargetArea(tScriptTemp))
								{
									m_TempTargets1.Add(tScriptTemp);
								}
							}
						}
					}
				}
				if (IsValidTarget(EObstacleType.Train))
				{
					List<Train> tActiveFrontTrains = Game.EnemyManager.ActiveFrontTrains;
					i = 0;
					for (; i < tActiveFrontTrains.Count; i++)
					{
						Train tScriptTemp = tActiveFrontTrains[i];
						if (tType == EWeaponType.Plasma)
						{
							if (IsInsideTargetArea(tScriptTemp))
							{
								m_TempTargets1.Add(tScriptTemp);
							}
						}
						else if (tType == EWeaponType.Laser)
						{
							if (tScriptTemp.CanBeTargeted())
							{
								if (IsInsideTargetArea(tScriptTemp))
								{
									m_TempTargets1.Add(tScriptTemp);
								}
							}
						}
					}
					List<Train> tActiveBackTrains = Game.EnemyManager.ActiveBackTrains;
					i = 0;
					for (; i < tActiveBackTrains.Count; i++)
					{
						Train tScriptTemp = tActiveBackTrains[i];
						if (tType == EWeaponType.Plasma)
						{
							if (IsInsideTargetArea(tScriptTemp))
							{
								m_TempTargets1.Add(tScriptTemp);
							}
						}
						else if (tType == EWeaponType.Laser)
						{
							if (tScriptTemp.CanBeTargeted())
							{
								if (IsInsideTargetArea(tScriptTemp))
								{
									m_TempTargets1.Add(tScriptTemp);
								}
							}
						}
					}
				}
				if (IsValidTarget(EObstacleType.Chaser))
				{
					List<Chaser> tActiveChasers = Game.EnemyManager.ActiveChasers;
					i = 0;
					for (; i < tActiveChasers.Count; i++)
					{
						Chaser tScriptTemp = tActiveChasers[i];
						if (tType == EWeaponType.Plasma)
						{
							if (IsInsideTargetArea(tScriptTemp))
							{
								m_TempTargets1.Add(tScriptTemp);
							}
						}
						else if (tType == EWeaponType.Laser)
						{
							if (tScriptTemp.CanBeTargeted())
							{
								if (IsInsideTargetArea(tScriptTemp))
								{
									m_TempTargets1.Add(tScriptTemp);
								}
							}
						}
					}
				}
				if (IsValidTarget(EObstacleType.Interceptor))
				{
					List<Interceptor> tActiveInterceptors = Game.EnemyManager.ActiveInterceptors;
					i = 0;
					for (; i < tActiveInterceptors.Count; i++)
					{
						Interceptor tScriptTemp = tActiveInterceptors[i];
						if (tType == EWeaponType.Plasma)
						{
							if (IsInsideTargetArea(tScriptTemp))
							{
								m_TempTargets1.Add(tScriptTemp);
							}
						}
						else if (tType == EWeaponType.Laser)
						{
							if (tScriptTemp.CanBeTargeted())
							{
								if (IsInsideTargetArea(tScriptTemp))
								{
									m_TempTargets1.Add(tScriptTemp);
								}
							}
						}
					}
				}
			}
			if (m_TempTargets1.Count > 0)
			{
				// After the priority sort, the priority type becomes the first type in
				// Tuner.EnemyPriorityOrder that has a candidate still alive by prediction, or any
				// pickup. If none does, it stays the type of the first sorted entry.
				m_TempTargets1.Sort(SortUtils.SortByEnemyPriorityOrder);
				EObstacleType[] tOrder = Tuner.EnemyPriorityOrder;
				EObstacleType tPriorityType = m_TempTargets1[0].ObstacleType;
				i = 0;
				for (; i < tOrder.Length; i++)
				{
					EObstacleType tType1 = tOrder[i];
					bool tFound = false;
					for (int j = 0; j < m_TempTargets1.Count; j++)
					{
						if (!tFound)
						{
							if (m_TempTargets1[j].ObstacleType == tType1)
							{
								if ((m_TempTargets1[j].ObstacleType == EObstacleType.Pickup || m_TempTargets1[j].PredictedHealth > 0.0f))
								{
									tFound = true;
									break;
								}
							}
						}
					}
					if (tFound)
					{
						tPriorityType = tType1;
						break;
					}
				}
				i = 0;
				for (; i < m_TempTargets1.Count; i++)
				{
					ObstacleScript tScriptTemp = m_TempTargets1[i];
					if (tScriptTemp.ObstacleType == tPriorityType)
					{
						m_TempTargets2.Add(tScriptTemp);
					}
					else
					{
						continue;
					}
				}
				m_TempTargets2.Sort(SortUtils.SortByDistance);
				// Both lists are sorted nearest first, so each pass below takes the closest match.
				m_TempTargets1.Sort(SortUtils.SortByDistance);
				bool tFoundTarget = false;
				ObstacleScript tScriptObstacle = null;
				i = 0;
				// Pass one takes the nearest thief or pickup with predicted health above 0. It
				// stops at that first match even if the weapon refuses it, and then later passes
				// get a chance.
				for (; i < m_TempTargets1.Count; i++)
				{
					tScriptObstacle = m_TempTargets1[i];
					if (tScriptObstacle.PredictedHealth > 0.0f)
					{
						if (tScriptObstacle.ObstacleType == EObstacleType.CopterThief || tScriptObstacle.ObstacleType == EObstacleType.Pickup)
						{
							tFoundTarget = CheckAndAddTarget(tScriptObstacle, tType);
							break;
						}
					}
				}
				// Pass two takes the nearest car or train in the player's own lane that is still
				// alive by prediction.
				if (!tFoundTarget)
				{
					i = 0;
					for (; i < m_TempTargets1.Count; i++)
					{
						tScriptObstacle = m_TempTargets1[i];
						if (m_CurrentPath == tScriptObstacle.ObjectPath)
						{
							if (tScriptObstacle.PredictedHealth > 0.0f)
							{
								if (tScriptObstacle.ObstacleType == EObstacleType.Car || tScriptObstacle.ObstacleType == EObstacleType.Train)
								{
									tFoundTarget = CheckAndAddTarget(tScriptObstacle, tType);
									break;
								}
							}
						}
					}
				}
				// Pass three takes the nearest candidate of the priority type, where a pickup
				// qualifies regardless of its health.
				if (!tFoundTarget)
				{
					i = 0;
					for (; i < m_TempTargets2.Count; i++)
					{
						tScriptObstacle = m_TempTargets2[i];
						if (tScriptObstacle.PredictedHealth > 0.0f || tScriptObstacle.ObstacleType == EObstacleType.Pickup)
						{
							tFoundTarget = CheckAndAddTarget(tScriptObstacle, tType);
							break;
						}
					}
				}
				// tScriptObstacle is the candidate that was accepted, because each pass breaks on
				// its first match.
				if (tFoundTarget)
				{
					GameAnalyticsCache.AddEvent("Tap:" + tScriptObstacle.ObstacleType.ToString());
					MonoBehaviourSingletonPersistent<OctopusClient>.Instance.CurrentPlayRecord.Tap(tScriptObstacle.ObstacleType.ToString(),
						tScriptObstacle.gameObject.transform.position.x,
						tScriptObstacle.gameObject.transform.position.y,
						Game.Level.TraveledDistance);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Plasma tries the right weapon before the left; laser only queues the target. Any other
	/// weapon type returns false.
	/// </summary>
	private bool CheckAndAddTarget(ObstacleScript targetScript, EWeaponType weaponType)
	{
		if (weaponType == EWeaponType.Plasma)
		{
			WeaponScript tWeaponScript = GetWeaponScript(EWeaponSlot.Right);
			if (TargetWithPlasma(targetScript, tWeaponScript))
			{
				return true;
			}
			tWeaponScript = GetWeaponScript(EWeaponSlot.Left);
			if (TargetWithPlasma(targetScript, tWeaponScript))
			{
				return true;
			}
		}
		else if (weaponType == EWeaponType.Laser)
		{
			if (TargetWithLaser(targetScript))
			{
				return true;
			}
		}
		return false;
	}

	private bool TargetWithPlasma(ObstacleScript targetScript, WeaponScript weaponScript)
	{
		// Records the weapon's damage as a predicted hit, so later taps and passes skip targets
		// expected to die.
		if (!weaponScript.WaitForShot && weaponScript.IsFree())
		{
			weaponScript.TargetEnemy(targetScript.gameObject, false);
			targetScript.AddPredictedHit(weaponScript.Damage);
			if (Game.Tutorial.Active)
			{
				if (targetScript.ObstacleType == EObstacleType.Car)
				{
					Game.Tutorial.ShootCar();
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Refuses an obstacle that is already queued and returns false; otherwise marks it as a target
	/// and appends it to the queue.
	/// </summary>
	private bool TargetWithLaser(ObstacleScript targetScript)
	{
		if (m_TargetQueue.Count > 0)
		{
			for (int i = 0; i < m_TargetQueue.Count; i++)
			{
				ObstacleScript tQueueScript = m_TargetQueue[i];
				if (tQueueScript == targetScript)
				{
					return false;
				}
			}
		}
		targetScript.SetAsTarget(true);
		m_TargetQueue.Add(targetScript);
		Game.SoundManager.PlaySelectTarget();
		if (Game.Tutorial.Active)
		{
			if (targetScript.ObstacleType == EObstacleType.Car)
			{
				Game.Tutorial.ShootCar();
			}
		}
		return true;
	}

	/// <summary>
	/// Blocked during the tutorial. The tap is projected onto the far clip plane of the main camera
	/// and fired at with plasma, trying the right weapon first and then the left; laser does
	/// nothing here.
	/// </summary>
	public void FreeShoot(Vector3 screenPoint)
	{
		if (Game.Tutorial.Active)
		{
			return;
		}
		if (Game.PopUpManager.Visible())
		{
			return;
		}
		if (!Game.Level.CanShoot)
		{
			return;
		}
		if (Game.PlayerManager.HudVisible && Game.PlayerManager.ValidTouchPoint(screenPoint))
		{
			WeaponScript tScript = GetWeaponScript(EWeaponSlot.Left);
			EWeaponType tType = tScript.WeaponType;
			if (tType == EWeaponType.Plasma)
			{
				m_TempVector = screenPoint;
				m_TempVector.z = Game.SceneCameraMain.farClipPlane;
				m_TempVector = Game.SceneCameraMain.ScreenToWorldPoint(m_TempVector);
				tScript = GetWeaponScript(EWeaponSlot.Right);
				if (!tScript.WaitForShot && tScript.IsFree())
				{
					tScript.TargetFree(m_TempVector, false);
				}
				else
				{
					tScript = GetWeaponScript(EWeaponSlot.Left);
					if (!tScript.WaitForShot && tScript.IsFree())
					{
						tScript.TargetFree(m_TempVector, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Laser only. Walks the queue in order, giving each still-viable entry to the free weapons,
	/// and stops as soon as no weapon is idle. Entries remain queued after being fired on.
	/// </summary>
	private void UpdateTargetQueue()
	{
		WeaponScript tWeaponScript = GetWeaponScript(EWeaponSlot.Left);
		EWeaponType tType = tWeaponScript.WeaponType;
		if (tType == EWeaponType.Plasma)
		{
			return;
		}
		if (!IsAnyWeaponIdle())
		{
			return;
		}
		ObstacleScript tQueueScript;
		for (int i = 0; i < m_TargetQueue.Count; i++)
		{
			tQueueScript = m_TargetQueue[i];
			if (tQueueScript != null)
			{
				if (tQueueScript.PredictedHealth > 0.0f || tQueueScript.ObstacleType == EObstacleType.Pickup)
				{
					SelectTarget(tQueueScript);
				}
				if (!IsAnyWeaponIdle())
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// The first pass offers the target to weapons passing IsInRange with true, and the second pass
	/// to those passing it with false. The top slot is skipped, and both passes stop once predicted
	/// hits bring the health to 0 or below. tHasBeenTargeted tells later weapons that one has
	/// already engaged.
	/// </summary>
	private void SelectTarget(ObstacleScript obstacleScript)
	{
		bool tHasBeenTargeted = false;
		GameObject tTarget = obstacleScript.gameObject;
		for (int i = 0; i < m_WeaponScript.Length; i++)
		{
			if (obstacleScript.PredictedHealth <= 0.0f)
			{
				return;
			}
			WeaponScript tScript = m_WeaponScript[i];
			if (tScript == null || (tScript != null && tScript.Slot == EWeaponSlot.Top))
			{
				continue;
			}
			if (tScript != null && tScript.IsFree() && tScript.IsInRange(obstacleScript, true))
			{
				if (tScript.TargetEnemy(tTarget, tHasBeenTargeted))
				{
					obstacleScript.AddPredictedHit(tScript.Damage);
					tHasBeenTargeted = true;
				}
			}
		}
		for (int i = 0; i < m_WeaponScript.Length; i++)
		{
			if (obstacleScript.PredictedHealth <= 0.0f)
			{
				return;
			}
			WeaponScript tScript = m_WeaponScript[i];
			if (tScript == null || (tScript != null && tScript.Slot == EWeaponSlot.Top))
			{
				continue;
			}
			if (tScript != null && tScript.IsFree() && tScript.IsInRange(obstacleScript, false))
			{
				if (tScript.TargetEnemy(tTarget, tHasBeenTargeted))
				{
					obstacleScript.AddPredictedHit(tScript.Damage);
					tHasBeenTargeted = true;
				}
			}
		}
	}

	/// <summary>
	/// Clears the target mark on every active object tagged "obstacle"; m_TargetQueue itself is
	/// left untouched.
	/// </summary>
	private void RemoveAllTargetIndicators()
	{
		var tTargets = GameObject.FindGameObjectsWithTag("obstacle");
		if (tTargets != null)
		{
			for (int i = 0; i < tTargets.Length; i++)
			{
				if (tTargets[i].activeSelf)
				{
					ObstacleScript tScript = tTargets[i].GetComponent<ObstacleScript>();
					if (tScript)
					{
						tScript.SetAsTarget(false);
					}
				}
			}
		}
	}

	private enum EStrafeType
	{
		None = 0,
		SwipeStrafe = 1,
		TiltStrafe = 2,
	}
}
