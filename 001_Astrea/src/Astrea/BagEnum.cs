/*
 * Names the three dice collections: dice pool, draw pool and discard.
 */
namespace Astrea
{
	public enum BagEnum
	{
		DicePool,
		DrawPool,
		Discard
	}
}
