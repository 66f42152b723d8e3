/*
 * Dice states from waiting to be rolled through hand, drag, cast spaces and the returns to hand.
 */
namespace Astrea
{
	public enum DiceState
	{
		WaitingToBeRolled,
		Rolling,
		FinishedRolling,
		OnHand,
		Dragged,
		ReturningToHandAfterDrag,
		OnBattleActionCastSpace,
		OnDiceTargetCastSpace,
		ReturningToHandAfterDiceCastSpace,
		ReturningToHandAfterTargetSpace

	}
}
