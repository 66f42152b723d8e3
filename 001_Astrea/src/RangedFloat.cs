/*
 * Serializable pair of float bounds, edited as one inspector field.
 */
using UnityEngine;

[System.Serializable]
public struct RangedFloat
{
    public float minValue;
    public float maxValue;
}
