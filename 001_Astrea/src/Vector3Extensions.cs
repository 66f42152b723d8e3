/*
 * Vector3 helpers for work in the XY plane: viewport visibility checks against a given camera with
 * margins, a rotation about Z toward a direction, 90-degree turns, in-place negation, and dropping
 * or replacing Z.
 */
using UnityEngine;

/// <summary>
/// Extention class on Vector3 objects
/// </summary>
public static class Vector3Extensions
{
    /// <summary>
    /// Is the position outside the frame of the given camera?
    /// </summary>
    /// <param name="v">world position to check</param>
    /// <param name="xbounds">x bounds</param>
    /// <param name="ybounds">y bounds</param>
    /// <returns>true if not visible</returns>
    public static bool CheckIfNotVisible(this Vector3 v, float xbounds, float ybounds, Camera camera)
    {
        var viewportPos = camera.WorldToViewportPoint(v);
        // Viewport coordinates run 0 to 1 on each axis, so a margin of 0.1 still counts x from
        // -0.1 to 1.1 as visible.
        return viewportPos.x < -xbounds || viewportPos.x > 1 + xbounds || viewportPos.y < -ybounds || viewportPos.y > 1 + ybounds;
    }

    public static bool CheckIfNotVisible(this Vector3 v, float leftXBound, float rightXBound, float downYBound, float upYBound, Camera camera)
    {
        var viewportPos = camera.WorldToViewportPoint(v);
        // Takes a separate margin for each side; for example, leftXBound 0.2 still counts x down
        // to -0.2 as visible.
        return viewportPos.x < -leftXBound || viewportPos.x > 1 + rightXBound || viewportPos.y < -downYBound || viewportPos.y > 1 + upYBound;
    }

    public static Quaternion LookAtTarget(Vector3 targetDirection, int angleFactor)
    {
        // Atan2 measures the angle from +X, so (0,1) gives 90; angleFactor then adds a fixed
        // offset in degrees.
        var angle = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;
        return Quaternion.Euler(0f, 0f, angle + angleFactor);
    }

    /// <summary>
    /// The two-argument constructor sets z to 0, so (1,2,5) becomes (2,-1,0).
    /// </summary>
    public static Vector3 Rotate90CW(this Vector3 dir) => new Vector3(dir.y, -dir.x);

    public static Vector3 Rotate90CCW(this Vector3 dir) => new Vector3(-dir.y, dir.x);

    public static void Invert(this ref Vector3 vector)
    {
        vector.x = -vector.x;
        vector.y = -vector.y;
        vector.z = -vector.z;
    }

    public static Vector2 ConvertToVector2(this Vector3 vector)
        => new Vector2(vector.x, vector.y);
    public static Vector3 ZeroZ(this Vector3 vector)
        => new Vector3(vector.x, vector.y, 0);
    public static Vector3 SetZ(this Vector3 vector, float z)
        => new Vector3(vector.x, vector.y, z);
}
