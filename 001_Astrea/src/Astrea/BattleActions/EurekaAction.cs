/*
 * Converts a die like ConvertAction does, and also applies the same change to a copy of the die's
 * original Dice. The rolled face on the battle instance is changed in place. The matching face on
 * the copy is changed the same way, and both record their new actions and values as changes to
 * keep. The instance and the modified copy then go to allDicePool.DiceForged.
 */
using ReferenceScriptableObjects;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EurekaAction", menuName = "Data/Battle/Battle Actions/Moonie/Eureka Action")]
    public class EurekaAction : ConvertAction
    {
        [SerializeField] private PlayerDiceInventoryData allDicePool;

        protected override void ConvertFirstSecondAction(DiceInstance diceInstance, bool firstAction, bool secondAction)
        {
            // The copy is made before any face changes, so it starts from the original die's
            // faces.
            Dice copyDiceOfChoice = diceInstance.OriginalDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            void ChangeDieFace(ActionFace actionFace)
            {
                if (firstAction)
                {
                    actionFace.SetActionModifierLock(false);
                    actionFace.TurnActionValueIntoModifiedActionValueAndReset();
                    actionFace.BattleAction = GetConvertedBattleAction(actionFace.BattleAction);
                }
                if (secondAction)
                {
                    actionFace.SetSecondActionModifierLock(false);
                    actionFace.TurnSecondActionValueIntoModifiedActionValueAndReset();
                    // Reads the second action from the face being changed, so the copy is
                    // converted from its own unconverted action.
                    actionFace.SecondBattleAction = GetConvertedBattleAction(actionFace.SecondBattleAction);
                }
                // The New* fields record the converted actions and values, and KeepChanges marks
                // them to be kept.
                actionFace.KeepChanges = true;
                actionFace.NewBattleAction = actionFace.BattleAction;
                actionFace.NewActionValue = actionFace.ActionValue;
                actionFace.NewSecondBattleAction = actionFace.SecondBattleAction;
                actionFace.NewSecondActionValue = actionFace.SecondActionValue;
            }

            ChangeDieFace(diceInstance.ActionFace);

            // RolledDiceFaceIndex picks the copy's face that matches the face showing on the
            // battle instance.
            ChangeDieFace(copyDiceOfChoice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);

            allDicePool.DiceForged(diceInstance, copyDiceOfChoice);
        }
    }
}
