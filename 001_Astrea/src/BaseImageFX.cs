/*
 * Binds AbstractReversibleMotionFX's type argument to a UI Image, adding nothing.
 */
using UnityEngine.UI;

public class BaseImageFX : AbstractReversibleMotionFX<Image>
{
}
