/*
 * After the state switch, targets every unit returned by the active-units asset, passing that list
 * straight to the action state's actions.
 */
using UnityEngine;

namespace Astrea.GameElements
{
	[CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/All Targets Dice", fileName = "DiceActionLogic_AllTargets")]
	public class DiceActionLogic_AllTargets : DiceActionLogic
	{
		[Header("Units")]
		[SerializeField] private CurrentActiveUnits currentActiveUnits = default;

		public override void ActionGrabbed()
		{
			base.ActionGrabbed();
			actionGameState.SetTargetOnActions( currentActiveUnits.GetCurrentActiveUnits() );
		}
	}
}
