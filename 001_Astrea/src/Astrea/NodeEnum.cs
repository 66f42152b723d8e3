/*
 * Map node kinds; the zero default is BATTLENORMAL.
 */
namespace Astrea
{
    public enum NodeEnum
    {
        BATTLENORMAL,
        BATTLEHARD,
        BATTLEBOSS,
        EVENT,
        NOTRANDOMEVENT,
        REWARD,
        SHOP,
        BATTLECORRUPTEDORACLE,
    }
}
