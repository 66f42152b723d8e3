using UnityEngine;

/// <summary>
/// Extention class on Vector2 objects
/// </summary>
public static class Vector2Extensions
{
    /// <summary>
    /// Is the position outside the frame of the main camera?
    /// </summary>
    /// <param name="v">world position to check</param>
    /// <param name="xbounds">x bounds</param>
    /// <param name="ybounds">y bounds</param>
    /// <returns>true if not visible</returns>
    public static bool CheckIfNotVisible(this Vector2 v, float xbounds, float ybounds)
    {
        var viewportPos = (Vector2)Camera.main.WorldToViewportPoint(v);
        // Viewport coordinates run 0 to 1 across the view, and the bounds widen that range. For
        // example, an xbounds of 0.1 counts x from -0.1 to 1.1 as visible.
        return viewportPos.x < -xbounds || viewportPos.x > 1 + xbounds || viewportPos.y < -ybounds || viewportPos.y > 1 + ybounds;
    }

    /// <summary>
    /// For example, (1, 0) becomes (0, -1).
    /// </summary>
    public static Vector2 Rotate90CW(this Vector2 dir) => new Vector2(dir.y, -dir.x);

    public static Vector2 Rotate90CCW(this Vector2 dir) => new Vector2(-dir.y, dir.x);

    public static void Invert(this ref Vector2 vector)
    {
        vector.x = -vector.x;
        vector.y = -vector.y;
    }

    /// <summary>
    /// z is always 0.
    /// </summary>
    public static Vector3 ConvertToVector3(this Vector2 vector)
        => new Vector3(vector.x, vector.y, 0);
}
