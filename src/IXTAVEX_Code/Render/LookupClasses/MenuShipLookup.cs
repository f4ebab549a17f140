using UnityEngine;

/// <summary>
/// This attaches to gameobjects holding default prefabs for player ships and controls on the nav/upgrade screen.
/// </summary>
public class MenuShipLookup : MonoBehaviour
{
	/// <summary>
	/// Holds the ship type for the ship object.
	/// </summary>
	[SerializeField]
	private EShipHull shipType;
	/// <summary>
	/// Unlike the scale and offsets, the hull type has a setter and can be changed at runtime.
	/// </summary>
	public EShipHull ShipType { get { return shipType; } set { shipType = value; } }

	/// <summary>
	/// Holds the default scale for the ship.
	/// </summary>
	[SerializeField]
	private Vector3 defaultScale;
	public Vector3 DefaultScale { get { return defaultScale; } }

	/// <summary>
	/// Holds the position offset for the ship on the upgrade page.
	/// </summary>
	[SerializeField]
	private Vector3 offsetPosition;
	/// <summary>
	/// The offsets and scale are inspector values only. This component does not apply them itself.
	/// </summary>
	public Vector3 OffsetPosition { get { return offsetPosition; } }

	/// <summary>
	/// Holds the zoomed-in offset for the ship on the upgrade page.
	/// </summary>
	[SerializeField]
	private Vector3 offsetZoomIn;
	public Vector3 OffsetZoomIn { get { return offsetZoomIn; } }
}
