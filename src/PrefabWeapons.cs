using UnityEngine;

/// <summary>
/// Builds single player weapon instances, not pools. These are the left and right drones of the
/// ship's weapon type and one top drone.
/// </summary>
public class PrefabWeapons : PrefabsCoreScript
{
	#region DELEGATES

	#endregion
	
	#region EVENTS
		
	#endregion
	
	#region MEMBERS
		
	// Weapon prefabs
	[SerializeField]
	private GameObject[]		laserPrefab;
	[SerializeField]
	private GameObject[]		plasmaPrefab;
	[SerializeField]
	private GameObject[]		topDronePrefab;
	
	// Container to hold prefab instances
	private Container			m_LeftWeapon;
	private Container			m_RightWeapon;
	private Container			m_TopWeapon;
	
	#endregion
	
	public override void Initialize ()
	{
		// Check for initialized flag
		if (!m_Initialize) return;
		
		// Initialize from parent
		base.Initialize ();
		
		// Initialize the left and right weapons - laser yellow for base
		int weaponLevel	= 0;
		ShipHull sh = SaveManager.PlayerShip;
		// Only Laser and Plasma fill the left and right containers. Any other type leaves them
		// empty, and the GetComponent calls below then fail.
		switch (sh.WeaponType)
		{		
		case EWeaponType.Laser:
			// The weapon level is a 0-based index, so laserPrefab and plasmaPrefab need one entry
			// per level.
			weaponLevel = sh.GetWeaponLevel (EWeaponType.Laser);
			m_LeftWeapon = CreateContainer (laserPrefab[weaponLevel], "PlayerDroneLeft");
			m_RightWeapon = CreateContainer (laserPrefab[weaponLevel], "PlayerDroneRight");
			break;
		case EWeaponType.Plasma:
			weaponLevel = sh.GetWeaponLevel (EWeaponType.Plasma);
			m_LeftWeapon = CreateContainer (plasmaPrefab[weaponLevel], "PlayerDroneLeft");
			m_RightWeapon = CreateContainer (plasmaPrefab[weaponLevel], "PlayerDroneRight");
			break;
		}
		
		// Initialize the top drone
		weaponLevel = sh.GetSlotLevelMax (EShipSlot.Drone);
		// With no drone slot level, topDronePrefab[0] is used. Otherwise the current slot level
		// indexes the array; level 2 picks topDronePrefab[2].
		if (weaponLevel > 0)
		{
			weaponLevel = sh.GetSlotLevel (EShipSlot.Drone);
			m_TopWeapon = CreateContainer (topDronePrefab[weaponLevel], "PlayerTopDrone");
		}
		else 
			m_TopWeapon = CreateContainer (topDronePrefab[0], "PlayerTopDrone");
		
		// Call the init function on the weapon components
		WeaponScript w = m_LeftWeapon.item.GetComponent<WeaponScript>();
		w.Init ();
		w.Slot = EWeaponSlot.Left;
		
		w = m_RightWeapon.item.GetComponent<WeaponScript>();
		w.Init ();
		w.Slot = EWeaponSlot.Right;

		w = m_TopWeapon.item.GetComponent<WeaponScript>();
		w.Init ();
		w.Slot = EWeaponSlot.Top;
		
		// Destroy resources
		for (int i = 0; i < laserPrefab.Length; ++i)
		{
			// Every level's prefab is destroyed, used or not. The clones made above are separate
			// instances.
			DestroyImmediate (laserPrefab[i]);
		}
		laserPrefab = null;
		
		// Destroy resources
		for (int i = 0; i < plasmaPrefab.Length; ++i)
		{
			DestroyImmediate (plasmaPrefab[i]);
		}
		plasmaPrefab = null;

		// Destroy resources
		for (int i = 0; i < topDronePrefab.Length; ++i)
		{
			DestroyImmediate (topDronePrefab[i]);
		}
		topDronePrefab = null;
	}
	
	/// <summary>
	/// Each call returns the same instance. Unlike the side weapons, its parent is kept.
	/// </summary>
	public GameObject GetTopWeapon ()
	{		
		// Make the object visible to the world by setting it to active
		m_TopWeapon.item.SetActive (true);
		
		return m_TopWeapon.item;
	}
	
	public GameObject GetLeftWeapon ()
	{		
		// Remove the parent to avoid confusion
		m_LeftWeapon.item.transform.parent = null;
		
		// Make the object visible to the world by setting it to active
		m_LeftWeapon.item.SetActive (true);
		
		// Return the item
		return m_LeftWeapon.item;
	}
	
	public GameObject GetRightWeapon ()
	{		
		// Remove the parent to avoid confusion
		m_RightWeapon.item.transform.parent = null;
		
		// Make the object visible to the world by setting it to active
		m_RightWeapon.item.SetActive (true);
		
		// Return the item
		return m_RightWeapon.item;
	}
}
