/*
 * Override positions of bottom, right or left; BOTTOM is the default.
 */
namespace Astrea
{
    public enum PositionOverrideType
    {
        BOTTOM,
        RIGHT,
        LEFT
    }
}
