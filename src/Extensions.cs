/*
 * Adds two helpers: an unclamped colour interpolation, and a formatter that turns names like
 * NightTime into spaced display text.
 */
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Percent is not clamped, so values outside 0 to 1 extrapolate beyond a or b.
    /// </summary>
    public static Color Lerp(this Color a, Color b, float percent)
    {
        Color result = new Color();
        result.r = a.r + (b.r - a.r) * percent;
        result.g = a.g + (b.g - a.g) * percent;
        result.b = a.b + (b.b - a.b) * percent;
        result.a = a.a + (b.a - a.a) * percent;
        return result;
    }

    public static string SpaceIt(this string a)
    {
        if (a.Length == 0)
        {
            return "";
        }

        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        builder.Append(a[0]);
        for (int i = 1; i < a.Length; i++)
        {
            // Only ASCII capitals after the first character get a space, so "NightTime" becomes
            // "Night Time" and "ABC" becomes "A B C".
            if (a[i] >= 'A' && a[i] <= 'Z')
            {
                builder.Append(' ');
            }
            builder.Append(a[i]);
        }

        return builder.ToString();
    }
}
