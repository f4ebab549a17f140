/*
 * Converts six-digit hex strings into 0–255 component vectors and those into Unity colors, keeping
 * one reusable static Color per game color slot. GetColorFromValue(string) and
 * GetGameColorFromValue return copies of static fields, as Vector3 and Color are structs, so each
 * call overwrites the field for the next call but never changes a value a caller already holds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ColorUtils : MonoBehaviour
{
    // for avoiding memory allocation
    private static List<string> s_HexaValues = new List<string>();
    private static Vector3 s_ColorVector = new Vector3();

    // for game colors
    private static Color s_BackgroundColor = new Color();
    private static Color s_ForegroundColor = new Color();
    private static Color s_StructureColor = new Color();
    private static Color s_TunnelColor = new Color();
    private static Color s_EffectColor = new Color();
    /// <summary>
    /// Only the two text slots start with alpha 1; the others start all zero, and
    /// GetGameColorFromValue sets only r, g and b, so those slots return alpha 0.
    /// </summary>
    private static Color s_Text1Color = new Color(0, 0, 0, 1);
    private static Color s_Text2Color = new Color(0, 0, 0, 1);



    // convert a hexa value color to its float vector values (26B773)
    public static Vector3 GetColorFromValue(string hexa)
    {
        s_HexaValues.Clear();
        // Reads the first six characters in pairs with no leading '#'; "26B773" gives 0x26, 0xB7,
        // 0x73, i.e. (38, 183, 115). Shorter strings throw in Substring and non-hex characters
        // throw in Int32.Parse.
        for (int i = 0; i < 6; i += 2)
        {
            s_HexaValues.Add(hexa.Substring(i, 2));
        }

        s_ColorVector.x = Int32.Parse(s_HexaValues[0], System.Globalization.NumberStyles.AllowHexSpecifier);
        s_ColorVector.y = Int32.Parse(s_HexaValues[1], System.Globalization.NumberStyles.AllowHexSpecifier);
        s_ColorVector.z = Int32.Parse(s_HexaValues[2], System.Globalization.NumberStyles.AllowHexSpecifier);

        return s_ColorVector;
    }

    // convert a vector3 with color values to Color (0, 255) to (0, 1)
    public static Color GetColorFromValue(Vector3 colorValues)
    {
        // This three-argument constructor sets alpha to 1; (255, 128, 0) becomes about (1, 0.502,
        // 0).
        var color = new Color(
            colorValues.x / 255,
            colorValues.y / 255,
            colorValues.z / 255);

        return color;
    }

    // convert a vector3 with color values to Color (0, 255) to (0, 1)
    public static Color GetGameColorFromValue(EGameColor type, Vector3 colorValues)
    {
        // An unlisted type returns a new all-zero Color and leaves every slot unchanged.
        switch (type)
        {
            case EGameColor.Background:
                s_BackgroundColor.r = colorValues.x / 255;
                s_BackgroundColor.g = colorValues.y / 255;
                s_BackgroundColor.b = colorValues.z / 255;
                return s_BackgroundColor;

            case EGameColor.Foreground:
                s_ForegroundColor.r = colorValues.x / 255;
                s_ForegroundColor.g = colorValues.y / 255;
                s_ForegroundColor.b = colorValues.z / 255;
                return s_ForegroundColor;

            case EGameColor.Structure:
                s_StructureColor.r = colorValues.x / 255;
                s_StructureColor.g = colorValues.y / 255;
                s_StructureColor.b = colorValues.z / 255;
                return s_StructureColor;

            case EGameColor.Tunnel:
                s_TunnelColor.r = colorValues.x / 255;
                s_TunnelColor.g = colorValues.y / 255;
                s_TunnelColor.b = colorValues.z / 255;
                return s_TunnelColor;

            case EGameColor.Effect:
                s_EffectColor.r = colorValues.x / 255;
                s_EffectColor.g = colorValues.y / 255;
                s_EffectColor.b = colorValues.z / 255;
                return s_EffectColor;

            case EGameColor.Text1:
                s_Text1Color.r = colorValues.x / 255;
                s_Text1Color.g = colorValues.y / 255;
                s_Text1Color.b = colorValues.z / 255;
                return s_Text1Color;


			case EGameColor.Text2:
				s_Text2Color.r = colorValues.x / 255;
				s_Text2Color.g = colorValues.y / 255;
				s_Text2Color.b = colorValues.z / 255;
				return s_Text2Color;

            default:
                return new Color();
        }
    }
}
