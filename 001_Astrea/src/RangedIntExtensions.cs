/*
 * Picks a random int from min to max; the +1 includes max.
 */
using UnityEngine;

public static class RangedIntExtensions
{
    public static int Random(this RangedInt rangedInt)
    {
        return UnityEngine.Random.Range(rangedInt.minValue, rangedInt.maxValue + 1);
    }
}
