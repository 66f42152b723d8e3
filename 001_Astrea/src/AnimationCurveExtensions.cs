/*
 * Reads a curve's length as the time of its last key.
 */
using UnityEngine;

public static class AnimationCurveExtensions
{
    public static float GetLength(this AnimationCurve c) => c.keys[c.length - 1].time;
}
