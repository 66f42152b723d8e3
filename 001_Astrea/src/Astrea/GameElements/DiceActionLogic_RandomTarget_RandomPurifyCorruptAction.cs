/*
 * Random-target logic with an electrostatic-field rule. For actions from the player or companions,
 * a unit with the field becomes the forced target; otherwise a random active unit is chosen.
 * Purify and confuse actions also get a second target stored on the battle handler.
 */
using System.Collections.Generic;
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea.GameElements
{
	[CreateAssetMenu(menuName = "Data/Battle/Logics/Dice Action/Random Target Dice - Random Purify Corrupt Action", fileName = "DiceActionLogic_RandomTarget_RandomPurifyCorruptAction")]
	public class DiceActionLogic_RandomTarget_RandomPurifyCorruptAction : DiceActionLogic
	{
		[Header("Units")]
		[SerializeField] private CurrentActiveUnits currentActiveUnits = default;

		public override void ActionGrabbed()
		{
			base.ActionGrabbed();

			List<GameObject> elems = new List<GameObject>();

			BattleActions.BattleAction battleAction = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance.ActionFace.BattleAction;
			// Checked through UnityEngine.Object's bool conversion, so null or a destroyed object
			// means there is no field unit.
			GameObject electrostaticField = currentActiveUnits.IsUnitWithElectrostaticField();
			List<GameObject> activeUnits = currentActiveUnits.GetCurrentActiveUnits();
			if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanionsCurrentActionInstance())
			{
				if (electrostaticField)
				{
					if (battleAction is PurifyAction || battleAction is ConfuseAction)
					{
						// With a field unit present, the second target of purify or confuse is
						// that same unit.
						ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = electrostaticField;
					}
					elems.Add(electrostaticField);
				}
				else
				{
					if (battleAction is PurifyAction || battleAction is ConfuseAction)
					{
						// Second target and main target come from separate PickRandom calls, so
						// they may differ.
						ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = activeUnits.PickRandom();
					}
					GameObject activeUnit = activeUnits.PickRandom();
					elems.Add(activeUnit);
				}
			}
			else
			{
				if (battleAction is PurifyAction || battleAction is ConfuseAction)
				{
					ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = activeUnits.PickRandom();
				}
				GameObject activeUnit = activeUnits.PickRandom();
				elems.Add( activeUnit ); 
			}

			actionGameState.SetTargetOnActions( elems );
			// This field test ignores the source, so an enemy-sourced action with a field unit
			// present highlights only its random pick.
			if (electrostaticField)
			{
				actionGameState.SetHighlightTargetOnActions( elems );
			}
			else
			{
				actionGameState.SetHighlightTargetOnActions(activeUnits);
			}
		}
	}
}
