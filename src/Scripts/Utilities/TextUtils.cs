/*
 * String helpers for UI text: shortening names, filling %U placeholders, aligning rows of tk2d
 * text meshes, keeping numeric characters, adding rank suffixes and adding language-specific
 * quotation marks. SetParameters and AlignText use static scratch lists that are cleared at the
 * start of each call, so each call overwrites the scratch data of the previous one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextUtils
{    
	/// <summary>
	/// Quotation characters: straight double quotes for EN, typographic curly quotes for CHS.
	/// </summary>
	private static char	QUOTATION_START_EN		= '"';
	private static char QUOTATION_END_EN		= '"';
	private static char QUOTATION_START_CHS		= '“';
	private static char QUOTATION_END_CHS		= '”';

	/// <summary>
	/// Scratch lists: saved active flags and measured widths for AlignText, and placeholder numbers
	/// for SetParameters.
	/// </summary>
	private static List<bool>	s_TextActiveList		= new List<bool>();
	private static List<float>	s_TextWidthList			= new List<float>();
	private static List<int>	s_ParameterNumberList	= new List<int>();
	
	/// <summary>
	/// Keeps the first space-separated word plus the initial of the second: "Jane Doe Smith" gives
	/// "Jane D.". A single word is returned as is.
	/// </summary>
	public static string GetSocialName( string text )
	{
		string[] split = text.Split( new string[]{" "}, System.StringSplitOptions.None );
		string result = split[ 0 ];
		if( split.Length >= 2 )
		{
			result += " " + split[ 1 ].Substring( 0, 1 ) + ".";
		}
		return result;
	}
	
	/// <summary>
	/// Replaces every "%U" with parameter: "Kill %U cars" with "5" gives "Kill 5 cars". A numbered
	/// "%U2" keeps its digit, giving "52".
	/// </summary>
	public static string SetParameter( string text, string parameter )
	{
		string[] split = text.Split( new string[ 1 ]{ "%U" }, System.StringSplitOptions.None );
		text = string.Empty;
		
		for( int i = 0; i < split.Length; i ++ )
		{
			text += split[ i ];
			if( i != split.Length - 1 )
				text += parameter;
		}
		
		return text;
	}
	
	/// <summary>
	/// The first pass collects the digit after each "%U" in order of appearance. The second pass
	/// replaces each occurrence in turn with the parameter whose index is that number's rank among
	/// the distinct numbers found. For example, "%U2 of %U1" with {"a","b"} becomes "b of a".
	/// </summary>
	public static string SetParameters( string text, string[] parameters )
	{
		s_ParameterNumberList.Clear();
		
		int i = 0;
		char c;
		while( i < text.Length )
		{
			c = text[ i ];
			if( c.Equals( '%' ) )
			{
				// A trailing "%" or "%U" with nothing after it ends the scan.
				if( i + 1 == text.Length )
					break;
				
				c = text[ i + 1 ];
				if( c.Equals( 'U' ) )
				{
					if( i + 2 == text.Length )
						break;
					
					c = text[ i + 2 ];
					string str = string.Empty;
					str += c;
					
					// Only one character is read, so numbers 0 to 9 are supported; a non-digit
					// there makes int.Parse throw FormatException.
					int param = int.Parse( str );
					s_ParameterNumberList.Add( param );
					
					i += 3;
				}
				else 
				{
					// Any other character after "%" is skipped together with the "%".
					i += 2;
				}
			}
			else
			{
				i ++;	
			}
		}
		
		string[] split;
		string[] splitter	= new string[ 1 ];
		
		i = 0;
		string newText = string.Empty;
		while( true )
		{
			if( i == s_ParameterNumberList.Count )
			{
				newText += text;
				break;
			}
			string parameter =  "%U" + s_ParameterNumberList[i].ToString();
			splitter[ 0 ] = parameter;
			// Splits at the first remaining occurrence only, so repeated numbers consume their
			// occurrences left to right while text keeps the unprocessed tail.
			split = text.Split( splitter, 2, System.StringSplitOptions.None );
			
			newText += split[ 0 ] + parameters[ GetParameterIndex( s_ParameterNumberList[ i ] ) ];
			text = split[ 1 ];
			
			i++;
		}
		return newText;
	}
	
	/// <summary>
	/// Counts the distinct recorded numbers smaller than number: with {3,7,3}, 3 maps to 0 and 7
	/// maps to 1. It reads the list filled by SetParameters.
	/// </summary>
	private static int GetParameterIndex( int number )
	{
		List<int> lower = new List<int>();
		foreach( int n in s_ParameterNumberList )
		{
			if( n < number && !lower.Contains( n ) )
				lower.Add( n );
		}
		return lower.Count;
	}
	
	public static string[] SplitText( string text, string[] parameter )
	{
		return text.Split( parameter, System.StringSplitOptions.None );
	}
	
	public static void AlignText( List<tk2dTextMesh> textList, TextAlign alignment )
	{
		AlignText( textList, alignment, false );
	}

	/// <summary>
	/// Lays out the text meshes in a row along x, keeping y and z. All meshes are activated so
	/// their bounds can be measured, then restored to their saved active states. The list must hold
	/// at least one mesh.
	/// </summary>
	public static void AlignText( List<tk2dTextMesh> textList, TextAlign alignment, bool extraSpace )
	{
		s_TextActiveList.Clear();
		s_TextWidthList.Clear();
		
		foreach( tk2dTextMesh text in textList )
		{
			s_TextActiveList.Add( text.gameObject.activeSelf );
			text.gameObject.SetActive( true );
		}
		
		// Get specs for single space text between text pieces
		string tempText = textList[ 0 ].text;
		
		// Forcing an extra space because of a font kerning problem
		
		if( extraSpace )
			textList[ 0 ].text = "  "; // 2 spaces to trick the strange multiplier to spacebar width
		else 
			textList[ 0 ].text = " "; // 1 space
		// Commit rebuilds the mesh so the bounds reflect the space-only text; the original text is
		// put back and committed again after measuring.
		textList[ 0 ].Commit();
		Bounds bounds = BoundsUtils.GetBounds( textList[ 0 ].gameObject );
		float spaceWidth = bounds.size.x;
		textList[ 0 ].text = tempText;
		textList[ 0 ].Commit();
		
		// Get text widths
		float totalWidth = 0.0f;
		for( int i = 0; i < textList.Count; i ++  )
		{
			// Only items strictly between the first and the last add a space width to the total.
			if( i > 0 && i < textList.Count - 1 )
			{
				totalWidth += spaceWidth; 
			}
			
			bounds = BoundsUtils.GetBounds( textList[ i ].gameObject );	
			float curTextWidth = bounds.size.x;
			totalWidth += curTextWidth;
			s_TextWidthList.Add( curTextWidth );
		}
		
		float startPos = 0.0f;
		float jumpPos = 0.0f;
		Vector3 tempVector = Vector3.zero;
		
		switch( alignment )
		{
			case TextAlign.Center:
				// Centre alignment uses the first mesh's x as the row centre and spaces
				// neighbouring centres by half of each width plus one space.
				startPos = textList[ 0 ].gameObject.transform.position.x - ( totalWidth/2 );	
				for( int i = 0; i < textList.Count; i ++  )
				{
					tempVector = textList[ i ].gameObject.transform.position;
					tempVector.x = startPos + jumpPos;
					textList[ i ].gameObject.transform.position = tempVector;
					if( i < textList.Count - 1 )
					{
						jumpPos += ( s_TextWidthList[ i ] / 2 ) +  spaceWidth + ( s_TextWidthList[ i + 1 ] / 2 ); 
					}
				}
				break;
			// Right alignment keeps the last mesh in place and walks backward: widths 2 and 3 with
			// a space of 0.5 put the earlier mesh 3.5 to its left.
			case TextAlign.Right:
				startPos = textList[ textList.Count - 1 ].gameObject.transform.position.x;
				for( int i = textList.Count - 1; i >= 0; i -- )
				{
					tempVector = textList[ i ].gameObject.transform.position;
					tempVector.x = startPos -jumpPos;
					textList[ i ].gameObject.transform.position = tempVector;
					jumpPos += s_TextWidthList[ i ] + spaceWidth;
				}
				break;
			// Left alignment keeps the first mesh in place: widths 2 and 3 with a space of 0.5 put
			// the second mesh 2.5 to the right.
			case TextAlign.Left:
				startPos = textList[ 0 ].gameObject.transform.position.x;
				for( int i = 0; i < textList.Count; i ++  )
				{
					tempVector = textList[ i ].gameObject.transform.position;
					tempVector.x = startPos + jumpPos;
					textList[ i ].gameObject.transform.position = tempVector;
					jumpPos += s_TextWidthList[ i ] + spaceWidth;
				}
				break;
		}
		
		for( int i = 0; i < textList.Count; i ++ )
		{
			textList[ i ].gameObject.SetActive( s_TextActiveList[ i ] );
		}
	}
	
	/// <summary>
	/// Keeps only digits, '.' and ',': "$1,234.5 pts" gives "1,234.5".
	/// </summary>
	public static string CropToNumeric( string text )
	{
		string cropped = string.Empty;
		for( int i = 0; i < text.Length; i ++ )
		{
			char c = text[ i ];
			if( c == '0' || c == '1' || c == '2'  || c == '3' || c == '4' || c == '5' || c == '6' || c == '7' || c== '8' || c == '9' || c == '.' || c == ',' )
			{
				cropped += c;
			}
		}
		return cropped;
		
	}
	
	/// <summary>
	/// Appends an English ordinal suffix: 1st, 22nd, 103rd, 11th, 112th.
	/// </summary>
	public static string GetRankingText( int ranking )
	{
		string rankingText = ranking.ToString();
		int lastDigit = ranking % 10;
		// Endings 11 to 13 take "th" regardless of their last digit.
		if( ranking % 100 >= 11 && ranking % 100 <= 13 )
			lastDigit = 0;
		switch( lastDigit )
		{
			case 1:
				rankingText += "st";
				break;
			case 2:
				rankingText += "nd";
				break;
			case 3:
				rankingText += "rd";
				break;
			default:
				rankingText += "th";
				break;
		}
		return rankingText;
	}
	
	// Specified for mission text
	public static string SurroundWithQuotationMarks( string text )
	{
		// Auto is resolved through the auto-detected language from TextData before the marks are
		// chosen.
		EFontData fontType = TextData.SelectedFont;
		if( fontType == EFontData.Auto )
		{
			fontType = MonoBehaviourSingletonPersistent<TextData>.Instance.GetAutoLanguage();
		}

		string newText = string.Empty;
		
		// Values other than EN and CHS add no marks, so the text comes back unchanged.
		switch( fontType )
		{
			case EFontData.EN:
				newText += QUOTATION_START_EN;
				break;

			case EFontData.CHS:
				newText += QUOTATION_START_CHS;
				break;
		}

		newText += text;
		
		switch( fontType )
		{
			case EFontData.EN:
				newText += QUOTATION_END_EN;
				break;
				
			case EFontData.CHS:
				newText += QUOTATION_END_CHS;
				break;
		}
		
		return newText;
	}
}
