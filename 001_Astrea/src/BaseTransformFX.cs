/*
 * Binds AbstractReversibleMotionFX's type argument to Transform, adding no members.
 */
using UnityEngine;

public class BaseTransformFX : AbstractReversibleMotionFX<Transform>
{
}
