/*
 * Tells PlayAnimationForced what the sprite does after the new animation, as used by the battle
 * actions.
 */
namespace Astrea
{
	public enum AnimationChangeType
	{
		ReturnToPrevious,
		StayInTheNewAnimationNotLooping,
		StayInTheNewAnimationLooping,
		ReturnToIdleAnimation
	}
}
