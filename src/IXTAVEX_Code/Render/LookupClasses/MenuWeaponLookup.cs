using UnityEngine;

/// <summary>
/// This attaches to ships in the menu and allows the game to lookup weapons and toggle on and off.
/// </summary>
public class MenuWeaponLookup : MonoBehaviour
{
	/// <summary>
	/// Holds the weapon type.
	/// </summary>
	[SerializeField]
	private EWeaponType weaponType;
	public EWeaponType WeaponType { get { return weaponType; } }

	/// <summary>
	/// Holds the weapon object.
	/// </summary>
	[SerializeField]
	private GameObject weaponObject;
	/// <summary>
	/// Returns the inspector-assigned object. This component does not toggle it itself.
	/// </summary>
	public GameObject WeaponObject { get { return weaponObject; } }
}
