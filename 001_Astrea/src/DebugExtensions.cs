/*
 * A string extension that calls Debug.Log only when verbose is true.
 */
using UnityEngine;

public static class DebugExtensions
{
    public static void DebugLogIfVerbose(this string text, bool verbose)
    {
        if(verbose)
        {
            Debug.Log(text);
        }
    }
}
