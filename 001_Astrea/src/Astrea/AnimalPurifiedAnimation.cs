/*
 * Choices for how a purified animal is shown leaving or staying.
 */
namespace Astrea
{
	public enum AnimalPurifiedAnimation
	{
		FleeAway,
		StayInPlace,
		Vanish
	}
}
