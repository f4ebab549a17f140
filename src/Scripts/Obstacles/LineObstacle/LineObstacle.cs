/*
 * Moves line items along only the approach curve, then pushes each item forward by its index times
 * a margin so that items space out along z.
 */
using UnityEngine;

public class LineObstacle : ObstacleScript {

	#region inspector
	[SerializeField]
	protected AnimationCurve approachCurve;
	[SerializeField]
	protected float lineItemMargin;
	#endregion

	protected int m_LineIndex;
	
	protected override void SetCurves()
	{
		m_SelectedCurveX = null;
		m_SelectedCurveY = null;
		m_SelectedCurveZ = approachCurve;
	}
	
	protected override void UpdateCurves(bool advance)
	{
		base.UpdateCurves(advance);
		
		float lineMargin = lineItemMargin;
		if(m_Type == EObstacleType.Orb)
		{
			lineMargin = DifficultyData.MinOrbDistance;
		}
		// Orbs use the difficulty's minimum distance instead. Index 2 with margin 3 sits 6 units
		// ahead.
		m_MyTransform.localPosition += m_LineIndex * lineMargin * Vector3.forward;
	}
	
	public void SetLineIndex( int lineIndex)
	{
		m_LineIndex = lineIndex;
	}
}
