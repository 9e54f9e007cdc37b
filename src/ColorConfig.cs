/*
 * Supplies colors both as Unity Color values and as bracketed hex tags for rich text. Static
 * helpers pick a color by quality or stone type, wrap text in a tag and convert HSL to RGB.
 * GetColor(q) reads Qulity[q - 1] while GetColorStr(q) reads QulityStr[q], so the two agree for q
 * from 1 to 7.
 */
using UnityEngine;

public class ColorConfig
{
    public static Color Minium = new Color(0.29f, 0.098f, 0.039f);
    public static Color DarkGreen = new Color(0f, 0.4f, 0f);
    public static Color Purple = new Color(1f, 0f, 1f);
    public static Color Gray = new Color(0.254f, 0.254f, 0.254f);
    public static Color Red = new Color(1f, 0.157f, 0.157f);
    public static Color Green = new Color(0f, 1f, 0f);
    public static Color Orange = new Color(1f, 0.4f, 0f);
    public static Color Blue = new Color(0f, 0.658f, 1f);

    public static string BlackString = "[000000]";
    public static string GrayString = "[414141]";
    public static string MiniumString = "[4a190a]";
    public static string OrangeString = "[ff6600]";
    public static string GreenString = "[00ff00]";
    public static string PurpleString = "[ff00ff]";
    public static string BlueString = "[00A8FF]";
    public static string RedString = "[ff0000]";
    public static string WhiteString = "[ffffff]";
    public static string GrayString2 = "[999999]";
    public static string YellowString = "[FFFF00]";

    /// <summary>
    /// Covers qualities 1 to 7 through GetColor: white, green, blue, purple, orange, red and
    /// yellow.
    /// </summary>
    public static Color[] Qulity = 
    { 
        new Color(1f, 1f, 1f), 
        new Color(0f, 1f, 0f), 
        new Color(0f, 0.658f, 1f), 
        new Color(1f, 0f, 1f), 
        new Color(1f, 0.4f, 0f), 
        new Color(1f, 0f, 0f),
        new Color(1f, 1f, 0f)
    };

    /// <summary>
    /// Index 0 holds the black tag, so quality 0 is black here but white through GetColor.
    /// </summary>
    public static string[] QulityStr = 
    { 
        BlackString, 
        "[ffffff]", 
        GreenString, 
        BlueString, 
        PurpleString, 
        OrangeString, 
        "[ff0000]",
        "[ffff00]"
    };

    /// <summary>
    /// Index 0 is empty, so FormatText leaves type 0 untagged; types 1 to 3 share the yellow tag.
    /// </summary>
    public static string[] TresureStoneColorStr = 
    {
        string.Empty, 
        YellowString,
        YellowString,
        YellowString
    };

    public static Color GetColor(int quality)
    {
        // Quality 0 reads the first entry rather than index -1; qualities outside 0 to 7 still
        // fall outside the array and throw.
        if(quality == 0)
        {
            quality = 1;
        }

        return Qulity[quality - 1];
    }

    public static string FormatText(string text, string color)
    {
        // A null or empty color returns the text unwrapped, without a stray closing tag.
        if(color == null || color == string.Empty)
        {
            return text;
        }

        // "[-]" closes the tag, so "Sword" with GreenString gives "[00ff00]Sword[-]".
        return color + text + "[-]";
    }

    public static string GetAttribute(string name, string value)
    {
        // Neither tag is closed, so any text appended after the result stays black.
        return MiniumString + name + BlackString + value;
    }

    public static string GetColorStr(int quality)
    {
        return QulityStr[quality];
    }

    public static string GetTresureStoneColorStr(int type)
    {
        return TresureStoneColorStr[type];
    }

    /// <summary>
    /// Builds a high level value1 and a low level temp1 = 2l - value1, then maps each channel's
    /// shifted hue onto them. For example, h 0, s 1 and l 0.5 give value1 1 and temp1 0. Red's hue
    /// 0.33 hits the flat top, so r is 1. Green's 0 starts the rising ramp, so g is 0. Blue's -0.33
    /// wraps to 0.67 and falls to temp1, so the result is pure red.
    /// </summary>
    public static Color HslToRgb(double h, double s, double l)
    {
        double r = 0;
        double g = 0;
        double b = 0;
        double value1 = 0;
        double temp1 = 0;
        double tempR = 0, tempG = 0, tempB = 0;

        // A hue above 1 is read as degrees and scaled into 0..1; exactly 1 is left as is.
        if (h > 1)
        {
            h = h / 360; //色相H 是以角度为单位，范围是0-360°
        }

        // With no saturation the later steps still run, but temp1 then equals value1 = l, so every
        // channel comes out as l, a gray.
        if (s == 0)
        {
            value1 = l;
            r = l;
            g = l;
            b = l;
        }
        else
        {
            if (l < 0.5)
            {
                value1 = l * (1 + s);
            }

            if (l >= 0.5)
            {
                value1 = l + s - l * s;
            }
        }

        temp1 = 2 * l - value1;
        tempR = h + 0.33;
        tempG = h;
        tempB = h - 0.330;

        if (tempR < 0)
        {
            tempR = tempR + 1;
        }

        if (tempR > 1)
        {
            tempR = tempR - 1;
        }

        if (tempG < 0)
        {
            tempG = tempG + 1;
        }

        if (tempG > 1)
        {
            tempG = tempG - 1;
        }

        if (tempB < 0)
        {
            tempB = tempB + 1;
        }

        if (tempB > 1)
        {
            tempB = tempB - 1;
        }

        // Each channel takes one of four bands: a rising ramp below 1/6, value1 below 1/2, a
        // falling ramp below 2/3, and temp1 beyond.
        if ((6 * tempR) < 1)
        {
            r = temp1 + (value1 - temp1) * 6 * tempR;
        }
        else if ((2 * tempR) < 1)
        {
            r = value1;
        }
        else if ((3 * tempR) < 2)
        {
            r = (temp1 + (value1 - temp1) * ((2.0 / 3 - tempR) * 6));
        }
        else
        {
            r = temp1;
        }

        if ((6 * tempG) < 1)
        {
            g = temp1 + (value1 - temp1) * 6 * tempG;
        }
        else if ((2 * tempG) < 1)
        {
            g = value1;
        }
        else if ((3 * tempG) < 2)
        {
            g = temp1 + (value1 - temp1) * ((2.0 / 3 - tempG) * 6);
        }
        else
        {
            g = temp1;
        }

        if ((6 * tempB) < 1)
        {
            b = temp1 + (value1 - temp1) * 6 * tempB;
        }
        else if ((2 * tempB) < 1)
        {
            b = value1;
        }
        else if ((3 * tempB) < 2)
        {
            b = temp1 + (value1 - temp1) * ((2.0 / 3 - tempB) * 6);
        }
        else
        {
            b = temp1;
        }

        return new Color((float)r, (float)g, (float)b);
    }
}
