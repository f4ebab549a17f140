/*
 * Creates the single queen object, using the goose prefab instead when the Kaiku easter egg is on,
 * and keeps its KaikuQueen for GetQueen. In promo mode nothing is created, so GetQueen returns
 * null.
 */
using UnityEngine;

public class PrefabKaiku : PrefabsCoreScript
{
	#region FIELDS
	[SerializeField] GameObject queenPrefab;
	[SerializeField] GameObject goosePrefab;
	KaikuQueen m_QueenScript;
	#endregion
	#region OVERRIDE
	public override void Initialize ()
	{
		if( m_Initialize == false ) return;
		if( Tuner.PromoMode == true ) return;

		base.Initialize();
		
		GameObject go = null;
		if( Tuner.EnableKaikuEasterEgg )
		{
			go = Instantiate(goosePrefab) as GameObject;
			DestroyImmediate( queenPrefab );
		}
		else
		{
			go = Instantiate(queenPrefab) as GameObject;
			DestroyImmediate( goosePrefab );
		}
		m_QueenScript = go.GetComponent<KaikuQueen>();
		Init();
	}

	#endregion	
	#region METHODS
	public KaikuQueen GetQueen()
	{
		return m_QueenScript;
	}
	void Init()
	{
		m_QueenScript.Init();
	}
	#endregion
}
