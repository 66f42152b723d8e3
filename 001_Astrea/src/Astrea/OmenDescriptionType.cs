/*
 * Values are explicit and out of order, and 3 and 4 are unassigned, so the stored number, not the
 * declaration position, picks the member.
 */
namespace Astrea
{
    public enum OmenDescriptionType
    {
        Direct = 0, DirectLogic = 2, DirectBattleAction = 1, BattleAction = 6, LogicBattleAction = 5, None = 7
    }
}
