/*
 * Helpers for lists, bounds and number display. ToShortString turns large doubles into their first
 * three digits plus a unit suffix taken from StringUnits. When the table runs out, it falls back
 * to two-letter codes from GetNewIndex.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Entry n is the suffix for 1000^n; entry 0 is empty for values below a thousand, and the
    /// table has 41 entries.
    /// </summary>
    public static string[] StringUnits = new string[]
    {
        "", "k", "m", "b", "t", "q", "Q", "u", "U", "s", "S", "p", "P", "o", "O", "n", "N", "d", "D", "g", "G", "h",
        "H", "l", "L", "i", "I", "j", "J", "r", "R", "c", "C", "x", "X", "w", "W", "y", "Y", "z", "Z"
        
    };

    public static void ClearNull<T>(this List<T> list)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] == null)
            {
                list.RemoveAt(i);
                // Stepping back makes the loop also check the element that shifted into slot i
                // after the removal.
                i -= 1;
            }
        }
    }

    public static Vector2 GetRandomPosition(this Bounds bounds, float thickness)
    {
        // Halving the thickness keeps the point half of it away from every edge; for example,
        // thickness 1 in bounds 0 to 10 gives a range of 0.5 to 9.5.
        thickness /= 2;
        return new Vector2(Random.Range(bounds.min.x + thickness, bounds.max.x - thickness),
            Random.Range(bounds.min.y + thickness, bounds.max.y - thickness));
    }

    public static string GetNewIndex(int index)
    {
        // Two letters in base 26: index 27 gives 'b' (27 / 26 = 1) followed by 'b' (27 % 26 = 1),
        // so the result is "bb".
        char l1 = (char)('a' + (index / 26));
        char l2 = (char)('a' + (index % 26));
        return l1.ToString() + l2.ToString();
    }
    public static string ToShortString(this double value)
    {
        // Any value under 1, including any negative value, is shown as "0".
        if (value < 1) return "0";
        // The "#" format yields the rounded integer digits with no group separators.
        string digits = value.ToString("#");
        if (digits == "Infinity") return "Inf";
        int digitCount = digits.Length;
        if (digitCount > 3)
        {
            string assembled = digits.Substring(0, 3);
            // Example: 1234567 has 7 digits, so "123" gets a dot after 1 digit and index 2 picks
            // "m", giving "1.23m"; 123456 has mod 0, so it stays "123" with "k".
            int mod = digitCount % 3;
            if (mod > 0)
                assembled = assembled.Insert(mod, ".");

            int index = (digitCount - 1) / 3;

            string unit = string.Empty;
            if (index < StringUnits.Length)
            {
                unit = StringUnits[index];
            }
            else
            {
                // A value with 124 digits has index 41, one past the 41-entry table, so it is
                // written as "aa".
                unit = GetNewIndex(index - StringUnits.Length);
            }

            return assembled + unit;
        }
        else return digits;
    }
}
