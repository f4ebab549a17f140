/*
 * Formatting helpers for integers: an even test, an abbreviated form that uses text templates for
 * thousands, millions and billions, Roman numerals for 1 to 10, and zero-padding to a minimum
 * number of digits.
 */
using System;
using UnityEngine;

public class NumberUtils
{
    private static string m_Text = string.Empty;

    /// <summary>
    /// A negative odd value gives a remainder of -1, which is still not 0, so it counts as odd.
    /// </summary>
    public static bool IsEven(int value)
    {
        return (value % 2) == 0;
    }

    /// <summary>
    /// Values are rounded to one decimal, with halves away from zero: 1,250,000 becomes 1.3 in the
    /// million template, and 12,345 becomes 12.3 in the thousand template. Anything under 10,000,
    /// negatives included, is printed in full. The rounded value is set into text fetched from
    /// TextData by key.
    /// </summary>
    public static string NumberToMetric(int number)
    {
        float displayNumber;
        string display = null;

        if (number >= 1000000000)
        {
            displayNumber = (float)number / 1000000000.0f;
            displayNumber = (float)System.Math.Round(displayNumber, 1, MidpointRounding.AwayFromZero); 
            display = TextData.GetText("TID_BILLION");
            display = TextUtils.SetParameter(display, displayNumber.ToString());
        }
        else if (number >= 1000000)
        {
            displayNumber = (float)number / 1000000.0f;
            displayNumber = (float)System.Math.Round(displayNumber, 1, MidpointRounding.AwayFromZero);
            display = TextData.GetText("TID_MILLION");
            display = TextUtils.SetParameter(display, displayNumber.ToString());            
        }
        else if (number >= 10000)
        {
            displayNumber = (float)number / 1000.0f;
            displayNumber = (float)System.Math.Round(displayNumber, 1, MidpointRounding.AwayFromZero);
            display = TextData.GetText("TID_THOUSAND");
            display = TextUtils.SetParameter(display, displayNumber.ToString());
        }
        else
        {
            display = number.ToString();
        }

        return display;
    }

    /// <summary>
    /// Any value outside 1 to 10, including 0 and negatives, gives an empty string.
    /// </summary>
    public static string NumberToRoman(int number)
    {
        switch(number)
        {
            case 1:
            {
                return "I";               
            }

            case 2:
            {
                return "II";               
            }

            case 3:
            {
                return "III";               
            }

            case 4:
            {
                return "IV";               
            }

            case 5:
            {
                return "V";               
            }

            case 6:
            {
                return "VI";               
            }

            case 7:
            {
                return "VII";
            }

            case 8:
            {
                return "VIII";              
            }

            case 9:
            {
                return "IX";               
            }

            case 10:
            {
                return "X";               
            }

            default:
            {
                return string.Empty;               
            }

        }
    }

    /// <summary>
    /// Pads with leading zeros only when the text is shorter than minDigits: (7, 3) gives "007",
    /// while (1234, 3) gives "1234". The result is built in the static m_Text.
    /// </summary>
    public static string NumberToString(int number, int minDigits)
    {
        m_Text = string.Empty;
        string text = number.ToString();

        int zeros = minDigits - text.Length;
        if (zeros > 0)
        {
            for (int z = 0; z < zeros; ++z)
            {
                m_Text += "0";
            }
        }

        m_Text += text;

        return m_Text;
    }

}
