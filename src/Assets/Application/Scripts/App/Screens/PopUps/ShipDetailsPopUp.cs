/*
 * Fills a pop-up with a ship hull's name and description, then opens it once no icon work is
 * active.
 */
using UnityEngine;
using System.Collections;

public class ShipDetailsPopUp : PopUp 
{
	[SerializeField] private tk2dTextMesh textName;
	[SerializeField] private tk2dTextMesh textDescription;

	#region PUBLIC

	public IEnumerator ShowPopUp(ShipHull ship)
	{
		// A call made while an opening is already underway ends at once.
		if(m_Opening)
		{
			yield break;
		}

		SetOpening();
		yield return new WaitForFixedUpdate();
		
		// set description
		string description = TextData.GetText(ship.Description);
		yield return new WaitForFixedUpdate();

		// show description
		textName.text = TextData.GetText(ship.Name);
		textDescription.text = description;
		yield return new WaitForFixedUpdate();

		// show
		StartCoroutine("Opening");
	}
	
	#endregion

	#region PRIVATE
	/// <summary>
	/// Waits until IconUtils.IsActive is false, shows the pop-up, waits for IsReady, and only then
	/// enables it.
	/// </summary>
	protected override IEnumerator Opening()
	{
		while(IconUtils.IsActive)
		{
			yield return new WaitForFixedUpdate();
		}
		
		Show();
		
		// wait for this pop up to finish loading
		while(!IsReady())
		{
			yield return new WaitForFixedUpdate();
		}
		
		Enable();
	}
	#endregion
}
