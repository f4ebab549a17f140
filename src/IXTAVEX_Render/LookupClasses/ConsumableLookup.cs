using UnityEngine;

/// <summary>
/// Holds a ref for a gameobject for a consumable but does not actually launch those gameobjects.
/// </summary>
public class ConsumableLookup : MonoBehaviour
{
	/// <summary>
	/// Holds the consumable type from the enum attached to the class.
	/// </summary>
	[SerializeField]
	private EConsumableType consumableType;
	/// <summary>
	/// Only the type is stored here. No object reference is kept.
	/// </summary>
	public EConsumableType ConsumableType { get { return consumableType; } }
}
