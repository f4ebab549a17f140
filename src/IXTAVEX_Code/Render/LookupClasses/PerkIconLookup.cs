using UnityEngine;

/// <summary>
/// This navigates to the prefab holding perk icons so that the perk manager can find the icons rather than only having one on an object.
/// </summary>
public class PerkIconLookup : MonoBehaviour
{
	/// <summary>
	/// Holds the slot type of the icon.
	/// </summary>
	[SerializeField]
	private EShipSlot slotType;
	public EShipSlot SlotType { get { return slotType; } }

	/// <summary>
	/// Holds the weapon type of the icon.
	/// </summary>
	[SerializeField]
	private EWeaponType weaponType;
	public EWeaponType WeaponType { get { return weaponType; } }

	/// <summary>
	/// Holds the prefab icon.
	/// </summary>
	[SerializeField]
	private GameObject icon;
	/// <summary>
	/// Returns the first clone made in Start, not the prefab field. This fails before Start has
	/// run, or when count is 0.
	/// </summary>
	public GameObject Icon { get { return m_Icons[0]; } }
	/// <summary>
	/// The index must be below count.
	/// </summary>
	public GameObject GetIcon(int index) { return m_Icons[index]; }

	/// <summary>
	/// Holds the number of icons to instantiate on this prefab for the number of times that icon might need to be used at one time.
	/// </summary>
	private GameObject[] m_Icons;
	[SerializeField]
	private int count = 1;

	/// <summary>
	/// Launch these icons for loading time and reduced GC overhead.
	/// </summary>
	private void Start()
	{
		m_Icons = new GameObject[count];
		for (int i = 0; i < count; ++i)
		{
			GameObject go = Instantiate(icon) as GameObject;
			LoadingScreen.AddSceneItem(go);
			m_Icons[i] = go;
		}
		// The template is hidden only after all clones are made, so the clones keep its active
		// state.
		icon.SetActive(false);
	}
}
