/*
 * Picks a random float within a RangedFloat's min and max values.
 */
using UnityEngine;

public static class RangedFloatExtensions
{
    public static float Random(this RangedFloat rangedFloat)
    {
        return UnityEngine.Random.Range(rangedFloat.minValue, rangedFloat.maxValue);
    }
}
