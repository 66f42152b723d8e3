/*
 * Event categories, from battles to common and rare events.
 */
namespace Astrea
{
	public enum EventRarityEnum
	{
		BATTLE,
		HARDBATTLE,
		COMMON,
		RARE,
	}
}
