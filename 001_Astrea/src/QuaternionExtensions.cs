using UnityEngine;
/// <summary>
/// Class containing extension methods for quaternions including Lerp and Slerp.
/// </summary>
public static class QuaternionExtensions
{
    /// <summary>
    /// Provides lerp method for quaternions and provides ability to lerp between quaternions using the shorter route
    /// </summary>
    public static Quaternion Lerp(Quaternion p, Quaternion q, float t, bool shortWay)
    {
        // q and -q are the same rotation, so flipping p when the dot is negative interpolates
        // across the smaller arc. The flipped dot is positive, so the recursion stops after one
        // step.
        if(shortWay && Quaternion.Dot(p,q) < 0.0f)
        {
            return Lerp(ScalarMultiply(p, -1), q, t, true);
        }
        else
        {
            // This is a component-wise blend and is not normalized. Halfway from identity to 90°
            // about Y gives a magnitude of about 0.924.
            Quaternion r = Quaternion.identity;
            r.x = p.x * (1-t) + q.x * t;
            r.y = p.y * (1-t) + q.y * t;
            r.z = p.z * (1-t) + q.z * t;
            r.w = p.w * (1-t) + q.w * t;
            return r;
        }
    }

    /// <summary>
    /// Method returns the quanternion obtained when t is 0 to 1. 
    ///     If t == 0, then return p, if t == 1, return q
    /// </summary>
    public static Quaternion Slerp(Quaternion p, Quaternion q, float t, bool shortWay)
    {
        float dot = Quaternion.Dot(p, q);

        if(shortWay && dot < 0)
        {
            return Slerp(ScalarMultiply(p, -1), q, t, true);
        }

        // Acos needs a dot within -1..1, and sin(theta) is zero when p equals q. Callers should
        // pass distinct unit quaternions.
        float theta = Mathf.Acos(dot);

        Quaternion result1 = ScalarMultiply(p, Mathf.Sin((1 - t) * theta)); // (sin( (1-t) * theta base ) / sin(theta base) ) * p
        Quaternion result2 = ScalarMultiply(q, Mathf.Sin(t * theta)); // (sin(t*theta)) / sin(theta base)) * q

        float ratio = 1.0f / Mathf.Sin(theta); // 1/sin(theta base)

        return ScalarMultiply(Add(result1, result2), ratio); // return ((result1 + result 2))(ratio) 
    }

    public static Quaternion ScalarMultiply(Quaternion input, float scalar)
    {
        return new Quaternion(input.x * scalar, input.y * scalar, input.z * scalar, input.w * scalar);
    }

    public static Quaternion Add (Quaternion p, Quaternion q)
    {
        return new Quaternion(p.x + q.x, p.y + q.y, p.z + q.z, p.w + q.w);
    }
}
