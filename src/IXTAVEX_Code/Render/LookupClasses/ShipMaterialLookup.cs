using UnityEngine;

/// <summary>
/// Holds the plain and reflection materials for a ship hull.
/// </summary>
public class ShipMaterialLookup : MonoBehaviour
{
	/// <summary>
	/// Holds the ship type on the prefab.
	/// </summary>
    [SerializeField]
    private EShipHull shipHull;
	/// <summary>
	/// The hull type and both materials are inspector values with getters only. This component does
	/// not assign the materials itself.
	/// </summary>
	public EShipHull ShipHull { get { return shipHull; } }

	/// <summary>
	/// Holds the plain material.
	/// </summary>
	[SerializeField]
	private Material materialPlain;
	public Material MaterialPlain { get { return materialPlain; } }

	/// <summary>
	/// Holds the reflection material.
	/// </summary>
	[SerializeField]
	private Material materialReflection;
	public Material MaterialReflection { get { return materialReflection; } }
}
