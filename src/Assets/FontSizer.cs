/*
 * Sets the scale and line spacing of the tk2dTextMesh on the same object from the serialized
 * EFontSize, using a table of static size fields. It also runs in the editor. FontTypeSetter calls
 * SetSize after choosing a font, so these values are the last ones applied.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FontSizer : MonoBehaviour 
{
 	// Serialized values
	[SerializeField] private EFontSize fontSize;
	
	// Privates
	private static float SIZE_TINY = 0.75f;
	/// <summary>
	/// These factors scale x and y only, and z stays 1. Tiny and Small share 0.75 and differ only
	/// in line spacing. Large, at 0.9, is smaller than Medium, at 1.1.
	/// </summary>
	private static float SIZE_SMALL = 0.75f;
	private static float SIZE_MEDIUM = 1.1f;
	private static float SIZE_LARGE = 0.9f;
	private static float SIZE_HUGE = 1.2f;
	private static float SIZE_DAILY = 1.6f;
	private static float SIZE_CREDITS_TITLE = 1.4f;
	private static float SIZE_BOOSTERS = 0.7f;
	private static float SIZE_UNPAUSE_COUNTDOWN = 1.6f;
	private static float SIZE_HIGHSCORE_POST = 0.85f;
	
	#region Properties
	/// <summary>
	/// FontTypeSetter reads this to choose between the regular and the large font data.
	/// </summary>
	public EFontSize Size
	{
		get
		{
			return fontSize;
		}
	}
	#endregion
	
	// Use this for initialization
	public void SetSize () 
	{
		// Requires a tk2dTextMesh on the same GameObject.
		tk2dTextMesh textMesh = gameObject.GetComponent<tk2dTextMesh>();
		
		// An EFontSize value without a case here leaves the mesh's scale and spacing as they were.
		switch (fontSize)
		{
			case EFontSize.Tiny:
			{
				textMesh.scale = new Vector3(SIZE_TINY, SIZE_TINY, 1);
				textMesh.LineSpacing = 1.3f;
				break;
			}
			case EFontSize.Small:
			{
				textMesh.scale = new Vector3(SIZE_SMALL, SIZE_SMALL, 1);
				textMesh.LineSpacing = 1.2f;
				break;
			}
			case EFontSize.Medium:
			{
				textMesh.scale = new Vector3(SIZE_MEDIUM, SIZE_MEDIUM, 1);
				textMesh.LineSpacing = 0.75f;
				break;
			}
			case EFontSize.Large:
			{
				textMesh.scale = new Vector3(SIZE_LARGE, SIZE_LARGE, 1);
				textMesh.LineSpacing = 0.5f;
				break;
			}
			case EFontSize.Huge:
			{
				textMesh.scale = new Vector3(SIZE_HUGE, SIZE_HUGE, 1);
				textMesh.LineSpacing = 0.25f;
				break;
			}
			// The display sizes from here on use no extra line spacing.
			case EFontSize.DailyReward:
			{
				textMesh.scale = new Vector3(SIZE_DAILY, SIZE_DAILY, 1);
				textMesh.LineSpacing = 0.0f;
				break;
			}
			case EFontSize.CreditsTitle:
			{
				textMesh.scale = new Vector3(SIZE_CREDITS_TITLE, SIZE_CREDITS_TITLE, 1);
				textMesh.LineSpacing = 0.0f;
				break;
			}
			case EFontSize.Boosters:
			{
				textMesh.scale = new Vector3(SIZE_BOOSTERS, SIZE_BOOSTERS, 1);
				textMesh.LineSpacing = 0.0f;
				break;
			}
			case EFontSize.UnPauseCountDown:
			{
				textMesh.scale = new Vector3(SIZE_UNPAUSE_COUNTDOWN, SIZE_UNPAUSE_COUNTDOWN, 1);
				textMesh.LineSpacing = 0.0f;
				break;
			}
			case EFontSize.HighscorePost:
			{
				textMesh.scale = new Vector3(SIZE_HIGHSCORE_POST, SIZE_HIGHSCORE_POST, 1);
				textMesh.LineSpacing = 0.0f;
				break;
			}
		}
	}
}
