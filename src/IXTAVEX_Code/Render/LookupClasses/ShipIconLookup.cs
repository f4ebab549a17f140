using UnityEngine;

/// <summary>
/// This holds a reference to small and big quaternium gameobjects for player ships.
/// </summary>
public class ShipIconLookup : MonoBehaviour
{
	/// <summary>
	/// Holds the ref to the ship hull to which these icons refer.
	/// </summary>
	[SerializeField]
	private EShipHull shipHull;
    /// <summary>
    /// Every reference here has a setter, so the hull and both icons can be swapped at runtime, not
    /// only in the inspector.
    /// </summary>
    public EShipHull ShipHull { get { return shipHull; } set { shipHull = value; } }

	/// <summary>
	/// Holds the QuadSmall prefab icon.
	/// </summary>
    [SerializeField]
    private GameObject iconSmall;
    public GameObject IconSmall { get { return iconSmall; } set { iconSmall = value; } }

	/// <summary>
	/// Holds the QuadBig prefab icon.
	/// </summary>
    [SerializeField]
    private GameObject iconBig;
    public GameObject IconBig { get { return iconBig; } set { iconBig = value; } }
}
