/*
 * Parses CSV cell text into ints, floats or strings. Multi-value cells are split on ';', '-' or
 * '/', optionally after stripping spaces. Before int parsing, the literal text "null" is replaced
 * with EffectsValues.NO_VALUE_STRING. The TryParse results are ignored, so any value that fails to
 * parse stays 0.
 */
using System.Globalization;
using Astrea;
using UnityEngine;

public static class CSVUtility
{
    public static void TryParseInt(string input, out int output)
    {
        if (input == "null") input = EffectsValues.NO_VALUE_STRING;

        int.TryParse(input, out output);
    }

    public static void TryParseMultipleValuesCell(string input, out int[] output, bool noSpace)
    {
        string[] split = SplitMultipleValuesCell(input, noSpace);

        output = new int[split.Length];
        for (int i = 0; i < split.Length; i++)
        {
            if (split[i] == "null") split[i] = EffectsValues.NO_VALUE_STRING;

            int.TryParse(split[i], out output[i]);
        }
    }

    public static void TryParseMultipleValuesCell(string input, out string[] output, bool noSpace)
    {
        output = SplitMultipleValuesCell(input, noSpace);
    }

    public static void TryParseMultipleValuesCell(string input, out float[] output, bool noSpace)
    {
        string[] split = SplitMultipleValuesCell(input, noSpace);

        output = new float[split.Length];
        for (int i = 0; i < split.Length; i++)
        {
            // float.TryParse uses the invariant culture, so the accepted decimal separator is '.'
            // on every machine.
            float.TryParse(split[i], NumberStyles.Float, CultureInfo.InvariantCulture, out output[i]);
        }
    }

    private static string[] SplitMultipleValuesCell(string input, bool noSpace)
    {
        // A cell containing "--" is logged and returns null instead of being split.
        if (input.Contains("--"))
        {
            Debug.Log("Wrong delimiter");
            return null;
        }

        // Because '-' is a delimiter, a minus sign splits a value. For example, "-3" becomes ""
        // and "3", which parse as 0 and 3.
        char[] delim = new char[] { ';', '-', '/' };

        if (noSpace)
        {
            // This removes every space, including spaces inside values, so "a b" becomes "ab". Int
            // and float parsing already accept surrounding whitespace, so this mostly changes the
            // string overload's output.
            string stringToSplit = input.Replace(" ", "");

            return stringToSplit.Split(delim);
        }

        return input.Split(delim);
    }
}
