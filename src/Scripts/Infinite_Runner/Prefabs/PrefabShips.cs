/*
 * Creates the container for the player's ship from the ShipLookup whose ShipType matches the
 * selected hull; GetInGameShip activates it and returns it. In promo mode, or when no lookup
 * matches, m_ShipContainer stays unset. If several lookups match, the last one wins.
 */
using UnityEngine;

public class PrefabShips : PrefabsCoreScript
{
	#region FIELDS
	[SerializeField] ShipLookup[] shipLookups;
	Container m_ShipContainer;
	#endregion
	#region OVERRIDE
	public override void Initialize ()
	{
		if( m_Initialize == false ) return;
		if( Tuner.PromoMode == true ) return;
		
		base.Initialize();
		EShipHull ship = ShipHullData.SelectedShip;
		for( int i = 0; i < shipLookups.Length; ++i )
		{
			if( shipLookups[i].ShipType == ship )
			{
				m_ShipContainer = CreateContainer( shipLookups[i].ShipObject, "PlayerShip" );
			}
		}
		shipLookups = null;
	}
	#endregion	
	#region METHODS
	public GameObject GetInGameShip()
	{
		m_ShipContainer.item.SetActive( true );
		return m_ShipContainer.item;
	}
	#endregion
}
