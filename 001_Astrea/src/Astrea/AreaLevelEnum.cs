/*
 * Area level kinds; FIRST, SECOND and THIRD hold values 0 to 2.
 */
namespace Astrea
{
    public enum AreaLevelEnum
    {
        FIRST,
        SECOND,
        THIRD,
        BOSS,
        LOCATION,
        FIXEDLOCATION,
        SHUFFLE
    }
}
