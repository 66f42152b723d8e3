/*
 * Binds AbstractReversibleMotionFX's type argument to RectTransform, adding no members.
 */
using UnityEngine;

public class BaseRectTransformFX : AbstractReversibleMotionFX<RectTransform>
{
}
