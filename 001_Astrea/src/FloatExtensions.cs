/*
 * Formats a second count as a zero-padded "minutes:seconds" string, and switches every GameObject
 * in an array on or off in one call.
 */
using UnityEngine;
public static class FloatExtensions
{
    public static string ConvertTimeToString(this float f)
    {
        // Fractional seconds are cut off before dividing, so 75.9 gives min 1 and sec 15, which
        // becomes "01:15". Minutes of 100 or more keep all their digits.
        int min = (int)f / 60;
        string minString = min.ToString();
        int sec = (int)f % 60;
        string secString = sec.ToString("f0");

        if(min < 10)
        {
            minString = "0" + minString;
        }

        if(f % 60f == 0)
        {
            secString = "00";
        }
        else if(sec < 10)
        {
            secString = "0" + secString;
        }

        return minString + ":" + secString;
    }
}

public static class GameObjectExtensions
{
    /// <summary>
    /// Extension method for looping SetActive on game objects
    /// </summary>
    public static void SetActive(this GameObject[] goArray, bool toggle)
    {
        for (int i = 0; i < goArray.Length; i++)
        {
            goArray[i].SetActive(toggle);
        }
    }
}
