using UnityEngine;

/// <summary>
/// This attaches to gameobjects in the game scene that will allow lookup to player ships for instantiation and for changing performance stats.
/// </summary>
public class ShipLookup : MonoBehaviour
{
	/// <summary>
	/// Holds the ship type for the ship object.
	/// </summary>
	[SerializeField]
	private EShipHull shipType;
	public EShipHull ShipType { get { return shipType; } set { shipType = value; } }

	/// <summary>
	/// Holds the ship object.
	/// </summary>
	[SerializeField]
	private GameObject shipObject;
	/// <summary>
	/// The ship object is read-only and set in the inspector, while the hull type can also be set
	/// at runtime.
	/// </summary>
	public GameObject ShipObject { get { return shipObject; } }
}
