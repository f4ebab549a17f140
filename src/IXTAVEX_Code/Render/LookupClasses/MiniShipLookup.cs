using UnityEngine;

/// <summary>
/// This attaches to small prefabs of ships for the nav page.
/// </summary>
public class MiniShipLookup : MonoBehaviour
{
	/// <summary>
	/// Holds the ship type on the prefab.
	/// </summary>
    [SerializeField]
    private EShipHull hullType;
	/// <summary>
	/// The serialized field is named hullType but is exposed as ShipType. All values here are
	/// read-only at runtime.
	/// </summary>
	public EShipHull ShipType { get { return hullType; } }

	/// <summary>
	/// Holds the default scale for the ship.
	/// </summary>
	[SerializeField]
	private Vector3 defaultScale;
	public Vector3 DefaultScale { get { return defaultScale; } }

	/// <summary>
	/// Holds an offset to center the object for proper orientation.
	/// </summary>
	[SerializeField]
	private Vector3 offsetPosition;
	public Vector3 OffsetPosition { get { return offsetPosition; } }
}
