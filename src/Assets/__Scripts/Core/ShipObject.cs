/*
 * Base behaviour for a ship. Once Init has run, each frame Update checks CanUpdate and then calls
 * UpdateMovement, a fixed sequence of virtual hooks that are empty here for subclasses to fill.
 * The class also eases a Y rotation toward a goal over two seconds, and it tracks the strafe
 * direction and the tilt goal that subclasses read. Most public and protected queries fan out over
 * the m_WeaponScript array, which this class reads but never assigns, and several of them treat
 * index 2 apart from the other slots. Reset returns the rotation and strafe state to neutral.
 */
using UnityEngine;

public class ShipObject : MonoBehaviour
{
	[SerializeField] private float strafeAngleMax;

	[SerializeField] protected AnimationCurve
		strafeCurveY,
		hoverCurveX,
		hoverCurveY,
		hoverCurveZ;
	
	protected float
		m_HoverTimerX,
		m_HoverTimerY, m_HoverTimeY,
		m_HoverTimerZ, m_HoverTimeZ;

	protected Vector3 m_LocalPosition;

	protected bool m_EnableHoverX = false;
	
	protected EShipOwner m_ShipOwner;
	protected EStrafeDirection m_StrafeDirection = EStrafeDirection.None;
	protected EStrafeDirection m_PreviousStrafeDirection = EStrafeDirection.None;
	
	protected Vector2
		m_RotationYCurrent,
		m_RotationYStart, m_RotationYGoal;
	/// <summary>
	/// Counts from 0 up to 2 seconds. A value of 2 means the rotation has reached its goal.
	/// </summary>
	float m_RotationYTimer;
	
	protected Vector3
		m_StrafeAnglePos,
		m_StrafeAngleGoal;
	protected float m_StrafeAngleTimer;
	
	protected GameObject[] m_WeaponObject;
	protected WeaponScript[] m_WeaponScript;
	
	protected Vector3 m_TempVector;
	
	protected Transform m_MyTransform;
	public Transform MyTransform
	{
		get
		{
			return m_MyTransform;
		}
	}
	protected bool m_Initialized = false;
	
	public EStrafeDirection StrafeDirection
	{
		get
		{
			return m_StrafeDirection;
		}
	}

	/// <summary>
	/// Must run before anything else: CanUpdate returns false until m_Initialized is set, and Reset
	/// dereferences m_MyTransform.
	/// </summary>
	public virtual void Init()
	{
		m_MyTransform = gameObject.transform;
		
		m_TempVector = new Vector3();
		
		m_Initialized = true;
	}
	
	protected virtual void Reset()
	{
		m_MyTransform.localRotation = Quaternion.identity;
		
		m_RotationYCurrent = Vector2.zero;
		m_RotationYStart = Vector2.zero;
		m_RotationYGoal = Vector2.zero;
		// With the timer at 2, UpdateRotationYCurrent jumps straight to the zero goal instead of
		// animating toward it.
		m_RotationYTimer = 2f;
		
		m_StrafeAnglePos = Vector3.zero;
		m_StrafeAngleGoal = Vector3.zero;
	}
	
	/// <summary>
	/// Returns whether the frame ran, so overrides can call base.Update() and stop early on false.
	/// </summary>
	protected virtual bool Update()
	{
		if (!CanUpdate())
		{
			return false;
		}
		UpdateMovement();
		return true;
	}
	
	public virtual void Clear()
	{
		// The weapon object at index 2 is left active while the others are hidden.
		int bombIndex = 2;
		if (m_WeaponObject!=null)
		{
			for (int weaponIndex=0; weaponIndex<m_WeaponObject.Length; weaponIndex++)
			{
				if (weaponIndex==bombIndex)
				{
					continue;
				}
				if (m_WeaponObject[weaponIndex]!=null)
				{
					m_WeaponObject[weaponIndex].SetActive(false);
				}
			}
		}
	}
	
	public WeaponScript GetWeaponScript(EWeaponSlot slot)
	{
		// Casts the slot enum to an index into m_WeaponScript, so slot values must match array
		// positions.
		return m_WeaponScript[(int)slot];
	}
	
	public void RemoveBulletTarget(GameObject target)
	{
		if (m_WeaponScript!=null)
		{
			for (int weaponIndex=0; weaponIndex<m_WeaponScript.Length; weaponIndex++)
			{
				if (m_WeaponScript[weaponIndex]!=null)
				{
					m_WeaponScript[weaponIndex].RemoveBulletTarget(target);
				}
			}
		}
	}
	
	public bool IsWeaponSlotOccupied(EWeaponSlot slot)
	{
		int i = (int)slot;
		if (m_WeaponScript[i]!=null)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only indices 0 and 1 are asked. Each is skipped if the array is too short or the entry is
	/// null, and the first true wins.
	/// </summary>
	public bool IsValidTarget(EObstacleType type)
	{
		int i;
		
		i = 0;
		if (m_WeaponScript.Length>i)
		{
			if (m_WeaponScript[i]!=null)
			{
				if (m_WeaponScript[i].IsValidTarget(type))
				{
					return true;
				}
			}
		}
		
		i = 1;
		if (m_WeaponScript.Length>i)
		{
			if (m_WeaponScript[i]!=null)
			{
				if (m_WeaponScript[i].IsValidTarget(type))
				{
					return true;
				}
			}
		}
		
		return false;
	}

	public void FreezeBullets()
	{
		if (m_WeaponScript != null && m_WeaponScript.Length > 0)
		{
			for (int i = 0; i < m_WeaponScript.Length; i++)
			{
				if (m_WeaponScript[i] != null)
				{
					m_WeaponScript[i].FreezeBullets();
				}
			}
		}
	}

	public void UnfreezeBullets()
	{
		if (m_WeaponScript != null && m_WeaponScript.Length > 0)
		{
			for (int i = 0; i < m_WeaponScript.Length; i++)
			{
				if (m_WeaponScript[i] != null)
				{
					m_WeaponScript[i].UnfreezeBullets();
				}
			}
		}
	}

	/// <summary>
	/// Skips index 2, as Clear does. Returns true as soon as any other non-null weapon reports
	/// IsFree.
	/// </summary>
	protected bool IsAnyWeaponIdle()
	{
		if (m_WeaponScript != null && m_WeaponScript.Length > 0)
		{
			for (int i=0; i<m_WeaponScript.Length; i++)
			{
				if (i==2)
				{
					continue;
				}

				if (m_WeaponScript[i]!=null)
				{
					if (m_WeaponScript[i].IsFree())
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Uses the same index-2 skip. Returns true if any other weapon is tracking the given obstacle.
	/// </summary>
	protected bool IsWeaponTargeting(GameObject obstacle)
	{
		if (m_WeaponScript!=null && m_WeaponScript.Length > 0)
		{
			for (int i=0; i<m_WeaponScript.Length; i++)
			{
				if (i==2)
				{
					continue;
				}

				if (m_WeaponScript[i]!=null)
				{
					if (m_WeaponScript[i].IsTrackingTarget(obstacle))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public float GetRotationY()
	{
		return m_RotationYCurrent.x;
	}
	
	/// <summary>
	/// The order matters: the rotation eases first, then the Check hooks settle input, borders,
	/// acceleration and braking before the Update hooks apply velocity, tilt, height and hover for
	/// this frame.
	/// </summary>
	protected virtual void UpdateMovement()
	{
		UpdateRotationYCurrent();
		
		CheckStrafe();
		CheckBorders();
		CheckAccelerate();
		CheckBreak();
		
		UpdateStrafeVelocity();
		UpdateStrafeAngle();
		UpdateStrafeHeight();
		
		UpdateHover();
	}
	
	protected virtual void CheckBorders()
	{ }
	
	protected virtual void CheckStrafe()
	{ }
	
	protected virtual void CheckAccelerate()
	{ }
	
	protected virtual void CheckBreak()
	{ }
	
	protected virtual void UpdateStrafeVelocity()
	{ }
	
	protected virtual void UpdateStrafeAngle()
	{ }
	
	protected virtual void UpdateStrafeHeight()
	{ }
	
	protected virtual void UpdateHover()
	{ }

	protected virtual void UpdateHoverX()
	{ }
	
	protected virtual void UpdateHoverY()
	{ }
	
	protected virtual void UpdateHoverZ()
	{ }
	
	/// <summary>
	/// Restarts the two-second ease only when the goal changes, so calling this every frame with
	/// the same angle keeps its progress. The new ease starts from the current angle, which may be
	/// partway through an earlier ease.
	/// </summary>
	protected void SetRotateYGoal(float angle)
	{
		if (angle!=m_RotationYGoal.x)
		{
			m_RotationYStart.x = m_RotationYCurrent.x;
			m_RotationYGoal.x = angle;
			m_RotationYTimer = 0f;
		}
	}
	
	protected void SwitchStrafeDirection(EStrafeDirection dir)
	{
		// The tilt goal and its timer reset only when the direction actually changes. Left tilts
		// to +strafeAngleMax on z, right to its negative, and None back to 0.
		switch (dir)
		{
		case EStrafeDirection.Left:
		{
			if (m_StrafeDirection!=EStrafeDirection.Left)
			{
				m_StrafeAngleGoal.z = strafeAngleMax;
				m_StrafeAngleTimer = 0f;
				// A left or right change also logs an analytics event and records the swipe with
				// the player's last x position and the distance traveled.
				GameAnalyticsCache.AddEvent("Swipe:Left");
				OctopusClient.Instance.CurrentPlayRecord.SwipeLeft(Game.PlayerManager.LastPlayerPosition.x, Game.Level.TraveledDistance);
			}
			break;
		}
		case EStrafeDirection.Right:
		{
			if (m_StrafeDirection!=EStrafeDirection.Right)
			{
				m_StrafeAngleGoal.z = -strafeAngleMax;
				m_StrafeAngleTimer = 0f;
				GameAnalyticsCache.AddEvent("Swipe:Right");
				OctopusClient.Instance.CurrentPlayRecord.SwipeRight(Game.PlayerManager.LastPlayerPosition.x, Game.Level.TraveledDistance);
			}
			break;
		}
		case EStrafeDirection.None:
		{
			if (m_StrafeDirection!=EStrafeDirection.None)
			{
				m_StrafeAngleGoal.z = 0f;
				m_StrafeAngleTimer = 0f;
			}
			break;
		}
		}
		
		// The previous direction is overwritten on every call, so repeating the same dir makes
		// both fields equal.
		m_PreviousStrafeDirection = m_StrafeDirection;
		m_StrafeDirection = dir;
	}
	
	private void UpdateRotationYCurrent()
	{
		// The timer is clamped at 2 seconds. For example, start 0, goal 20 and timer 0.5 give t =
		// 0.25 and a current x of 5.
		if (m_RotationYTimer<2f)
		{
			m_RotationYTimer += Time.deltaTime;
			if (m_RotationYTimer>=2f)
			{
				m_RotationYTimer = 2f;
			}
		}
		m_RotationYCurrent = Vector2.Lerp(m_RotationYStart, m_RotationYGoal, m_RotationYTimer/2f);
	}
	
	/// <summary>
	/// Skips the frame before Init, in promo mode and while the game is paused.
	/// </summary>
	protected bool CanUpdate()
	{
		if (!m_Initialized)
		{
			return false;
		}

		if (Tuner.PromoMode)
		{
			return false;
		}
		
		if (Game.Paused)
		{
			return false;
		}
		
		if (gameObject == null)
		{
			return false;
		}
		return true;
	}
}
