/*
 * Rewrites dice so that every action face, and the second action face where one is enabled, casts
 * the configured purify action with value 1. Cast picks which dice to change: the dice already in
 * diceList, or every die in the player's hand when that list is empty. DefaultCast then changes
 * each die, refreshes its modifiers and face, optionally attaches a particle effect, and animates
 * it back. Last, it calls EndAction and then ResetVariables.
 */
using UnityEngine;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "ChangeToPurifyAction", menuName = "Data/Battle/Battle Actions/Moonie/ChangeToPurify Action")]
    public class ChangeToPurifyAction : ChooseDiceAction
    {
        [Header("Action Specifics")]
        [SerializeField] private PurifyAction purifyAction;

        /// <summary>
        /// Cast from outside the hand, one die in hand is enough; cast from the hand, it needs at
        /// least two, so with exactly one die in hand only the non-hand cast passes.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (!playerHand)
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() >= 1;
            return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 1;
        }

        public override void Cast(GameObject source)
        {
            // An empty diceList means no dice were picked, so every die in hand is collected and
            // the dice are not sent back to the tray; picked dice are sent back to the tray.
            if (diceList.Count == 0)
            {
                for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount(); i++)
                    diceList.Add(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i));
                DefaultCast(false);
            } else {
                DefaultCast(true);
            }
        }

        private void DefaultCast(bool goBackToDiceTray)
        {
            // The VFX setting is read once, so the per-die particles and the final SFX follow the
            // same choice.
            var vfxEnabled = IsVFXEnabled();
            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];
                diceInstance.ActionFace.ActionValue = 1;
                diceInstance.ActionFace.BattleAction = purifyAction;
                if (diceInstance.ActionFace.EnableSecondAction)
                {
                    diceInstance.ActionFace.SecondActionValue = 1;
                    diceInstance.ActionFace.SecondBattleAction = purifyAction;
                }

                // Modifiers are unlocked before both modifier updates, and the face is redrawn
                // only after the new values are in place.
                diceInstance.ActionFace.UnlockActionModifiers();
                diceInstance.ActionFace.UpdateActionValueModifier();
                diceInstance.UpdateActionValueModifier();
                diceInstance.UpdateDiceFace(true);
                if (vfxEnabled)
                    GetVFX().GetComponent<ParticleFollower>().Initialize(diceInstance);
                // The loop index is passed as the die's position when its return animation is set
                // up.
                SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance);
            }
            if (vfxEnabled)
                PlaySFX();
            // EndAction gets the same tray flag as the animations, and it runs before
            // ResetVariables.
            EndAction(goBackToDiceTray);
            ResetVariables();
        }
    }
}
