/*
 * Turns each chosen forgeable die's rolled face into actionToTransmute at the cast amount,
 * dropping any second action. It rewrites the die's live face and the matching face on a Dice copy
 * that allDicePool records through DiceForged. Action value modifiers are then reset or refreshed.
 * After that, every die animates back to the hand, and the last die's animation brings the game
 * back to the choose action state.
 */
using GalreNia;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ForgeAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Forge Action")]
    public class ForgeAction : ChooseDiceAction
    {
        [Header("Action Specifics")]
        [SerializeField] private BattleAction actionToTransmute;
        [SerializeField] private bool removeEmpower;
        [SerializeField][FormerlySerializedAs("removeEmpower")] private bool removeActionValueModifier;

        [SerializeField] private PlayerDiceInventoryData allDicePool;

        [SerializeField] private bool enableExtraBattleAction;
        [SerializeField][ShowIf("enableExtraBattleAction")] private BattleAction extraBattleAction;
        [SerializeField][ShowIf("enableExtraBattleAction")] private int extraActionValue;
        [SerializeField][ShowIf("enableExtraBattleAction")] private OmenLogic extraOmenLogic;
        [SerializeField][ShowIf("enableExtraBattleAction")] private bool usedFixedActionValueUseAmountOnSecondAction;
        [SerializeField][ShowIf("usedFixedActionValueUseAmountOnSecondAction")] private int fixedActionValueUseAmountOnSecondAction;

        public BattleAction ActionToTransmute { get { return actionToTransmute; } }
        public bool EnableExtraBattleAction { get { return enableExtraBattleAction; } }
        public BattleAction ExtraBattleAction { get { return extraBattleAction; } }
        public int ExtraActionValue { get { return extraActionValue; } }

        /// <summary>
        /// Counts only forgeable dice in hand. Cast from the hand, this needs at least two; from
        /// elsewhere, one.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (playerHand)
            {
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmountForgeable() > 1;
            }
            else
            {
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmountForgeable() > 0;
            }
        }

        /// <summary>
        /// Dice whose current action is marked NonForgeable cannot be chosen.
        /// </summary>
        public override bool CheckCondition(DiceInstance diceInstance)
        {
            return !diceInstance.ActionFace.BattleAction.NonForgeable;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // Input is blocked until the last die's return animation calls
            // TryEnterChooseActionState below.
            ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
            // Every face becomes a single action: amount 3 with actionToTransmute gives that
            // action at 3 with no second action, kept through KeepChanges.
            void ChangeDieFace(ActionFace actionFace)
            {
                actionFace.BattleAction = actionToTransmute;
                actionFace.NewBattleAction = actionToTransmute;
                actionFace.ActionValue = amount;
                actionFace.NewActionValue = amount;
                actionFace.EnableSecondAction = false;
                actionFace.SecondBattleAction = null;
                actionFace.SecondActionValue = 0;
                actionFace.KeepChanges = true;
            }

            if (enableExtraBattleAction)
            {
                // The extra omen fires once per cast, before any die is forged.
                extraOmenLogic.ActivateOmen(extraBattleAction, extraActionValue, null, source);
            }

            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];

                Dice dice = diceInstance.OriginalDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
                ChangeDieFace(diceInstance.ActionFace);
                // The same change goes to the face at the rolled index on the Dice copy, so the
                // recorded dice match what the live instance shows.
                ChangeDieFace(dice.GetDiceFaces()[diceInstance.RolledDiceFaceIndex]);

                allDicePool.DiceForged(diceInstance, dice);

                if (removeActionValueModifier)
                {
                    diceInstance.ActionFace.ResetActionValueModifiers();
                }
                else
                {
                    // These are the interactions of the action just written, so modifiers unlock
                    // only when actionToTransmute has some.
                    List<BattleActionInteractionEnum> lastBAInteractions = diceInstance.ActionFace.BattleAction.BaseBattleActionData.BattleActionInteractionEnums;
                    if (lastBAInteractions.Count > 0)
                    {
                        diceInstance.ActionFace.UnlockActionModifiers();
                        diceInstance.UpdateActionValueModifier();
                    }
                }

                diceInstance.UpdateDiceFace();

                if (IsVFXEnabled())
                {
                    PlaySFX();
                    GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstance);
                }

                // Only the last die's return restores interaction, so input stays blocked while
                // the earlier dice animate.
                if (i == diceList.Count - 1)
                {
                    diceInstance.GoBackToOriginalPositionAnimation(false, () => { ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(); });
                }
                else
                {
                    diceInstance.GoBackToOriginalPositionAnimation(false);
                }
            }

            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
        }


    }
}
