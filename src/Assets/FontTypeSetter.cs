/*
 * On Start, picks the regular or large font data for the text mesh based on the FontSizer size on
 * the same object, then lets the sizer apply scale and spacing.
 */
using UnityEngine;

public class FontTypeSetter : MonoBehaviour 
{
	// Privates
	private tk2dTextMesh m_TextMesh;
	private FontSizer m_TextSizer;
	
	// Use this for initialization
	void Start () 
	{
		m_TextMesh = gameObject.GetComponent<tk2dTextMesh>();
		m_TextSizer = gameObject.GetComponent<FontSizer>();
		SetFont();
	}
	
	public void SetFont()
	{
		if (m_TextSizer != null)
		{
			EFontSize fontSize = m_TextSizer.Size;
			switch (fontSize)
			{
				case EFontSize.Large:
				case EFontSize.Huge:
				case EFontSize.DailyReward:
				case EFontSize.CreditsTitle:
				case EFontSize.Boosters:
				case EFontSize.UnPauseCountDown:
				case EFontSize.HighscorePost:
				{
					TextData.SetLargeFontData(m_TextMesh);
					break;
				}
				default:
				{
					TextData.SetFontData(m_TextMesh);
					break;
				}
			}
		}
		else
		{
			TextData.SetFontData(m_TextMesh);
		}
		
		// Default spacing for meshes without a FontSizer; when a sizer exists, SetSize below
		// overwrites it, so this order must stay.
		m_TextMesh.LineSpacing = 0.75f;
		
		if (m_TextSizer != null)
		{
			m_TextSizer.SetSize();
		}
	}
}
