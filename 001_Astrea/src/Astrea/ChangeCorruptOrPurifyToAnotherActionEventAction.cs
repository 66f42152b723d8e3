/*
 * Rewrites the dice in the run's pool so that each face whose first or second battle action is a
 * corrupt action (or a purify action, depending on the flag) gets the configured new action and
 * value. ExecuteAction first picks the dice list. It makes an edited copy of each die, and a local
 * function changes the matching faces on that copy. Then one count of the original leaves the pool
 * and one count of the copy enters it. In the purify variant, IsEventButtonEnabled turns the
 * button off when no dice outside the starter tier remain. The result text fills a localized
 * string with the new action's name and value.
 */
namespace Astrea
{
	using Astrea.BattleActions;
	using UnityEngine;

	[CreateAssetMenu(fileName = "ChangeCorruptOrPurifyToAnotherActionEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/ChangeCorruptOrPurifyToAnotherActionEventAction", order = 0)]
	public class ChangeCorruptOrPurifyToAnotherActionEventAction : EventAction 
	{
		/// <summary>
		/// True replaces corrupt faces and scans every pooled die; false replaces purify faces and
		/// leaves out starter-tier dice.
		/// </summary>
		[SerializeField] private bool changeCorrupt;
		[SerializeField] private ActionFace newActionFace;
		[SerializeField] private Sprite transmutationCircleFinalDrawing;
		public Sprite TransmutationCircleFinalDrawing { get => transmutationCircleFinalDrawing; }

		public override void ExecuteAction(EventButton eventButton)
		{
			var dicesList = changeCorrupt ? AssetsReference.Instance.DicePool.GetAllDices() : AssetsReference.Instance.DicePool.GetAllDiceExceptSpecificTier(AssetsReference.Instance.StarterDieTier, true);
			for (int i = dicesList.Count - 1; i >= 0; i--)
			{
				// All edits go to this copy, so dicesList[i] stays unchanged and can still be used
				// as the key for DecreaseDiceAmount below.
				Dice dice = dicesList[i].InstantiateScriptableObjectTryingToCopyDiceFacesModded();

				for (int j = 0; j < dice.DiceFaces.Length; j++)
				{
					DiceFace diceFace = dice.DiceFaces[j];

					bool containsDesiredAction = false;
					bool firstAction = false;
					bool secondAction = false;
					// The local function reads firstAction and secondAction, which are reset for
					// each face, so it rewrites only the slots that matched on this face.
					void ChangeDieFace(ActionFace actionFace)
					{
						if (firstAction)
						{
							actionFace.SetActionModifierLock(false);
							actionFace.TurnActionValueIntoModifiedActionValueAndReset();
							actionFace.BattleAction = newActionFace.BattleAction;
							actionFace.ActionValue = newActionFace.ActionValue;
						}
						if (secondAction)
						{
							actionFace.SetSecondActionModifierLock(false);
							actionFace.TurnSecondActionValueIntoModifiedActionValueAndReset();
							actionFace.SecondBattleAction = newActionFace.BattleAction;
							actionFace.SecondActionValue = newActionFace.ActionValue;
						}
						// Needed just in case some other effect changed the values and they hold values.
						actionFace.KeepChanges = true;
						// With KeepChanges set, the New* fields receive the face's final values
						// for both slots, so a slot that was not replaced keeps its current action
						// and value.
						actionFace.NewBattleAction = actionFace.BattleAction;
						actionFace.NewActionValue = actionFace.ActionValue;
						actionFace.NewSecondBattleAction = actionFace.SecondBattleAction;
						actionFace.NewSecondActionValue = actionFace.SecondActionValue;
					}

					// Matching uses runtime type checks, so subclasses of CorruptAction or
					// PurifyAction also count as matches.
					BattleAction battleAction = diceFace.BattleAction;
                    if (changeCorrupt)
                    {
						if (battleAction is CorruptAction)
						{
							containsDesiredAction = true;
							firstAction = true;
						}
                    }
            		else if (battleAction is PurifyAction)
					{
						containsDesiredAction = true;
						firstAction = true;
					}

					// The second slot is checked only when it is enabled; if both slots match, one
					// ChangeDieFace call replaces both.
					if (diceFace.EnableSecondAction)
					{
						BattleAction secondBattleAction = diceFace.SecondBattleAction;
						if (changeCorrupt)
						{
							if (secondBattleAction is CorruptAction)
							{
								containsDesiredAction = true;
								secondAction = true;
							}
						}
						else if (secondBattleAction is PurifyAction)
						{
							containsDesiredAction = true;
							secondAction = true;
						}
					}

					if (containsDesiredAction) ChangeDieFace(dice.DiceFaces[j]);
				}

				// The swap happens for every listed die, even when none of its faces matched: one
				// count of the original is removed and one count of the copy is added.
				AssetsReference.Instance.DicePool.DecreaseDiceAmount(dicesList[i], 1);
				AssetsReference.Instance.DicePool.IncreaseDiceAmount(dice, 1);
			}
		}

		public override bool IsEventButtonEnabled()
		{
			// The purify variant never touches starter-tier dice, so it is disabled when every
			// pooled die is of that tier; the corrupt variant is always enabled.
			if(!changeCorrupt && AssetsReference.Instance.DicePool.GetAllDiceExceptSpecificTier(AssetsReference.Instance.StarterDieTier, true).Count == 0) 
				return false;

			return true;
		}

		public override string GetEventButtonResultText(string resultTextID)
		{
			return GetLocalizedString(resultTextID).Smart(newActionFace.BattleAction.GetActionName(), newActionFace.ActionValue);
		}
	}
}
