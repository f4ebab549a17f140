using UnityEngine;

/// <summary>
/// This attaches to gameobjects that will look up color/grey consumable icons to be used in the ui.
/// </summary>
public class ConsumableIconLookup : MonoBehaviour
{
	/// <summary>
	/// Holds the consumable type.
	/// </summary>
	[SerializeField]
	private EConsumableType consumableType;
	/// <summary>
	/// The type and both icons are assigned in the inspector and are read-only at runtime.
	/// </summary>
	public EConsumableType ConsumableType { get { return consumableType; } }

	/// <summary>
	/// Holds the color icon gameobject.
	/// </summary>
	[SerializeField]
	private GameObject iconColor;

	/// <summary>
	/// Holds the greyscale icon gameobject.
	/// </summary>
	[SerializeField]
	private GameObject iconGrey;

	/// <summary>
	/// Simple gets for the two icons.
	/// </summary>
	public GameObject GetIconNormal() { return iconColor; }
	/// <summary>
	/// Both getters return the inspector-assigned objects directly. Nothing is instantiated here.
	/// </summary>
	public GameObject GetIconGrey() { return iconGrey; }
}
