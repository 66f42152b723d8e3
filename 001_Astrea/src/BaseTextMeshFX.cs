/*
 * Binds AbstractReversibleMotionFX's type argument to TextMeshProUGUI, adding nothing.
 */
using TMPro;

public class BaseTextMeshFX : AbstractReversibleMotionFX<TextMeshProUGUI>
{
}
