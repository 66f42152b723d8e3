/*
 * Serializable pair of int bounds, edited as one inspector field.
 */
using System;

[Serializable]
public struct RangedInt
{
    public int minValue;
    public int maxValue;
}
