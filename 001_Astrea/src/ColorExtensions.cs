/*
 * Returns a copy of a colour with a new alpha, or a random RGB colour with a given alpha.
 */
using UnityEngine;

public static class ColorExtensions
{
    public static Color SetAlpha(this Color c, float alpha)
    {
        c = new Color(c.r, c.g, c.b, alpha);
        return c;
    }
    
    public static Color RandomColor(float alpha)
    {
        return new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), alpha);
    }
}
