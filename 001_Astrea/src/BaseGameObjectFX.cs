/*
 * Binds AbstractReversibleMotionFX's type argument to GameObject, adding no members.
 */
using UnityEngine;

public class BaseGameObjectFX : AbstractReversibleMotionFX<GameObject>
{
}
