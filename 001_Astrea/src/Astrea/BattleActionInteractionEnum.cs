/*
 * Interaction kinds for battle actions; the zero default is PURIFY, not NONE.
 */
namespace Astrea
{
	public enum BattleActionInteractionEnum
	{
		PURIFY,
		CORRUPT,
		MANDATORY,
		SEAREQUIEM,
		AERIALNEEDLE,
		NONE
	}
}
