/*
 * Builds orb formations from tab-indented text assets at Start and hands them out one at a time in
 * shuffled order. GetNextSingleColorFormation walks the shuffled list by index. Once the last
 * formation has been handed out, ResetSingleColor reshuffles the list and calls Reset on every
 * formation, including the one about to be returned.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrbFormationData : MonoBehaviourSingletonPersistent<OrbFormationData> 
{

	[SerializeField]
	TextAsset[] 						m_SingleColorFile;
	
	List<OrbFormation>					m_SingleColorFormations;
	int									m_SingleColorIndex;
	
	void Start () 
	{
		m_SingleColorFormations = new List<OrbFormation>();
		CreateSingleColorFormations();
		ResetSingleColor();
	}

	public OrbFormation GetNextSingleColorFormation()
	{
		// With no files assigned the list is empty, and this index throws.
		OrbFormation orbFormation = m_SingleColorFormations[m_SingleColorIndex];
		m_SingleColorIndex++;
		if(m_SingleColorIndex == m_SingleColorFormations.Count)
			ResetSingleColor();

		return orbFormation;
	}
	
	void ResetSingleColor()
	{
		m_SingleColorIndex = 0;
		ShuffleFormations(m_SingleColorFormations);
		foreach(OrbFormation orbFormation in m_SingleColorFormations) orbFormation.Reset();
	}
	
	private void ShuffleFormations(List<OrbFormation> list) 
	{   
		// Loop through list items
		for (int i = 0; i < list.Count; i++)   
		{
			// Choose random index from i to the end of the list
			OrbFormation tempItem = list[i];  
			// The int overload of Random.Range excludes its upper bound, so rand never passes
			// Count minus one; together with the swap this is a forward Fisher–Yates shuffle.
			int rand = Random.Range(i,list.Count);

			// Save item to be swapped, then swap
			list[i] = list[rand];  
  			list[rand] = tempItem;  
		}
	}
	
	void CreateSingleColorFormations()
	{
		for(int i=0; i<m_SingleColorFile.Length; ++i)
		{
			string text = m_SingleColorFile[i].ToString();
			string[] lines = text.Split("\n"[0]);
			
			OrbFormation orbFormation = new OrbFormation();
			orbFormation.Init();
			// Text lines are added from the bottom up, so the file's last row becomes the
			// formation's first line; a trailing newline leaves an empty string, which becomes an
			// all-empty line added first.
			for(int j=lines.Length-1; j>=0; j--)
			{
				string line = lines[j];
				OrbLine newLine = new OrbLine();
				
				newLine.SingleColor = 		true;
				newLine.LeftOccupied = 		false;
				newLine.CenterOccupied = 	false;
				newLine.RightOccupied = 	false;

				int numTabs = 0;
				// The number of tabs before an 'o' picks its lane: none is left, one is center,
				// two is right, and three or more are ignored. Carriage returns and other
				// characters are skipped, so "\to\to" sets center and right.
				for(int k=0; k<line.Length; k++)
				{
					if(line[k] == '\t')
					{
						numTabs++;
					}
					else if(line[k] == 'o')
					{
						switch(numTabs)
						{
						case 0:
							newLine.LeftOccupied = true;
							break;
						case 1:
							newLine.CenterOccupied = true;
							break;
						case 2:
							newLine.RightOccupied = true;
							break;
						}
					}
				}

				orbFormation.AddLine(newLine);
			}
			
			m_SingleColorFormations.Add(orbFormation);
		}
	}

}
