/*
 * Companion tiers in declared order from STARTER to CHARACTER.
 */
namespace Astrea
{
	public enum CompanionTier
	{
		STARTER,
		COMMON,
		RARE,
		CHARACTER
	}
}
