/*
 * Hands out localized hint texts in random order without repeats until every hint in the
 * configured number range has been shown, then refills the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintData : MonoBehaviourSingletonPersistent< HintData >
{
	private static string TID_PREFIX = "TID_HINT_";
	
	[SerializeField] private int firstTidNumber;
	[SerializeField] private int lastTidNumber;
	private List< string > m_HintTids;
	private List< string > m_UsedTids;

	private void Start()
	{
		m_HintTids = new List< string >();
		m_UsedTids = new List< string >();
		Reset();
	}

	public string GetNextHint()
	{
		if( m_HintTids.Count == 0 )
		{
			Reset();
		}

		// Drawing from the pool and removing the pick means each hint appears once per cycle.
		int index = Random.Range( 0, m_HintTids.Count );
		string tid = m_HintTids[ index ];
		m_HintTids.RemoveAt( index );

		string text = TextData.GetText( tid );
		return text;
	}

	private void Reset()
	{
		m_HintTids.Clear();
		m_UsedTids.Clear();

		for( int i = firstTidNumber ; i <= lastTidNumber ; ++i )
		{
			string value = string.Empty;
			// Numbers below 10 get a leading zero, so 7 becomes TID_HINT_07 and 12 stays
			// TID_HINT_12.
			if( i < 10 )
			{
				value += "0";
			}
			value += i.ToString();

			string tid = TID_PREFIX + value;
			m_HintTids.Add( tid );
		}

		Shuffle( m_HintTids );
	}

	private void Shuffle( List< string > list )
	{
		// Fisher–Yates shuffle; Random.Range with int arguments excludes its upper bound, so index
		// runs from i to the last element.
		for( int i = 0 ; i < list.Count ; ++i )
		{
			string temp = list[ i ];
			int index = Random.Range( i, list.Count );
			list[ i ] = list[ index ];
			list[ index ] = temp;
		}
	}
}
