/*
 * Static helpers around Unity's Random: reseeding from the clock and time since startup, a coin
 * flip, and an n-in-space chance test.
 */
using UnityEngine;

public class ExtRandom
{
    public static void RandomizeSeed()
    {
        int divisor = System.DateTime.Now.Day - (int)System.DateTime.Now.DayOfWeek * System.DateTime.Now.DayOfYear;
        if (divisor == 0)
            divisor = 1;
        Random.InitState(System.Math.Abs(((int)(System.DateTime.Now.Ticks % 2147483648L) - (int)(Time.realtimeSinceStartup + 2000)) / divisor));
        // The second seed mixes values drawn under the first seed with the clock.
        Random.InitState((int)System.Math.Abs((long)(Random.value * System.DateTime.Now.Ticks * Random.Range(0, 2) + Random.value * Time.realtimeSinceStartup * Random.Range(1f, 3f)) + 1));
    }


    public static bool SplitChance()
    {
        // Integer Random.Range excludes its max, so this draws 0 or 1 with even odds.
        int value = Random.Range(0, 2);
        if (value != 0)
            return false;
        else
            return true;
    }

    /// <summary>
    /// True when a draw in 0..nProbabilitySpace-1 falls below nProbabilityFactor; for example, (1,
    /// 4) gives a 1 in 4 chance.
    /// </summary>
    public static bool Chance(int nProbabilityFactor, int nProbabilitySpace)
    {
        int value = Random.Range(0, nProbabilitySpace);

        if (value >= nProbabilityFactor)
            return false;
        else
            return true;
    }
}
