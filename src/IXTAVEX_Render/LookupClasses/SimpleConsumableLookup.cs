using UnityEngine;

/// <summary>
/// This script translates consumable types into gameobjects.
/// </summary>
public class SimpleConsumableLookup : MonoBehaviour
{
    /// <summary>
	/// This holds the consumable type.
	/// </summary>
	[SerializeField]
	private EConsumableType consumableType;
	public EConsumableType ConsumableType { get { return consumableType; } }

	/// <summary>
	/// This holds the prefab for the object we create.
	/// </summary>
	[SerializeField]
	private GameObject icon;
	/// <summary>
	/// Returns the prefab reference. Creating an instance is left to the caller.
	/// </summary>
	public GameObject Icon { get { return icon; } }
}
