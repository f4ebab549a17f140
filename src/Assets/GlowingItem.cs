/*
 * While active, fades a clipped sprite between a normal and a glow color using m_Value from the
 * CurveProgress base; Reset snaps the sprite back to the normal color.
 */
using UnityEngine;

public class GlowingItem : CurveProgress 
{
	// Serialized
	[SerializeField] private string normalColor;
	[SerializeField] private string glowColor;
	
	// Private references
	private tk2dClippedSprite m_ClippedSprite;
	
	// Privates
	private Vector3 m_TempVector;
	private Vector3 m_StartVector;
	private Vector3 m_GoalVector;
	private Color m_Color;
	
	private bool m_Active;
	
	#region Properties
	public bool Active
	{
		set
		{
			m_Active = value;
		}
	}
	#endregion
	
	// Use this for initialization
	private void Start () 
	{	
		m_ClippedSprite = gameObject.GetComponent<tk2dClippedSprite>();
		
		// The color strings become vectors so that Vector3.Lerp can blend them channel by channel.
		m_StartVector = ColorUtils.GetColorFromValue(normalColor);
		m_GoalVector = ColorUtils.GetColorFromValue(glowColor);
		m_Color = new Color();
	}
	
	public override void Reset()
	{
		base.Reset();
		
		m_Color = ColorUtils.GetColorFromValue(m_StartVector);
		m_Color.a = 1.0f;
		
		if (m_ClippedSprite != null)
		{
			m_ClippedSprite.color = m_Color;
		}
	}
	
	protected override void Update () 
	{
		if (m_Active)
		{
			// Let the base class update
			base.Update();
			
			// Vector3.Lerp clamps m_Value to 0..1, so curve values outside that range hold at the
			// end colors.
			m_TempVector = Vector3.Lerp(m_StartVector, m_GoalVector, m_Value);
			m_Color = ColorUtils.GetColorFromValue(m_TempVector);
			m_Color.a = 1.0f;
			
			if (m_ClippedSprite != null)
			{
				m_ClippedSprite.color = m_Color;
			}
		}
	}
}
