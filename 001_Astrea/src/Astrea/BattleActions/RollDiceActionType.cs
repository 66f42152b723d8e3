/*
 * Kinds of dice roll action; the zero default is REROLL.
 */
namespace Astrea.BattleActions
{
	public enum RollDiceActionType
	{
		REROLL,
		REPAIR,
		REARM,
        EXTERNALREROLL,
        NONREROLL



	}
}
