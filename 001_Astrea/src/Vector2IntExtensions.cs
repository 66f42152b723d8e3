/*
 * Converts a Vector2Int to a Vector2 by copying both components as floats.
 */
using UnityEngine;

public static class Vector2IntExtensions
{
    public static Vector2 ConvertToVector2FromVector2Int(this Vector2Int v) => new Vector2(v.x, v.y);
}
