/*
 * This enemy effect reacts to dice played in battle by firing an omen action chosen by the current
 * difficulty level. With necroticPresence, a matching die is any non-hex die from a player-owned
 * action; otherwise it is a die of the configured tier. An amount of -2 fires on every matching
 * die. Any other amount is a countdown that drops by one per matching die and, at its last step,
 * fires the omen, removes the effect and re-adds it at startingAmount one frame later. Initialize
 * records startingAmount, which also picks the description wording.
 */
using Astrea.BattleActions;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnDicePlayedEffect", menuName = "Data/Battle/Effects/Enemy/OnDicePlayed Effect")]
    public class OnDicePlayedEffect : Effect
    {
        [Header("Action Specifics")]
        [SerializeField] private OmenLogicActionFace[] omenLogicActionFace;
        [SerializeField] private bool necroticPresence;
        [SerializeField, HideIf(nameof(necroticPresence))] private DiceTier diceTier;

        /// <summary>
        /// This value is stored on the asset itself. A value of -2 selects the every-die wording
        /// and drops the remaining-count line.
        /// </summary>
        [System.NonSerialized] private int startingAmount;
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string diceTierText = necroticPresence? localizationManager.GetLocalizedString("NonHexDie"):
                                                    diceTier.GetLocalizedDiceTierWithDie();
            // For example, startingAmount 3 with amount 2 gives the every-X trigger filled with 3
            // and the tier text, followed by a new line showing 2 remaining.
            string triggerText = startingAmount == -2 ? 
                Smart.Format(localizationManager.GetLocalizedString("WheneverYouPlayA"), diceTierText):
                Smart.Format(localizationManager.GetLocalizedString("EveryXDiceTierPlayed"), startingAmount, diceTierText);
            
            string remainingDiceLine = startingAmount == -2 ? "" : "\n" +
                                                                                        Smart.Format(localizationManager.GetLocalizedString("RemainingDice"), amount);
            string description = triggerText + localizationManager.GetLocalizedSpace() +
                                GetCurrentDifficultyLevelOmenLogicActionFace().GetActionDescription().LowercaseFirst() + remainingDiceLine;
            return description;
        }

        private OmenLogicActionFace GetCurrentDifficultyLevelOmenLogicActionFace()
        {
            var currentDifficultyLevel = ReferenceSingleton<AssetsReference>.Instance.DifficultyLevels.GetCurrentDifficultyLevelModifyEnemiesHighestIndex();
            // For example, with three faces, level 1 picks index 1 and level 5 falls back to index
            // 2.
            if (omenLogicActionFace.Length > currentDifficultyLevel)
            {
                return omenLogicActionFace[currentDifficultyLevel];
            }
            else
            {
                return omenLogicActionFace[omenLogicActionFace.Length - 1];
            }      
        }
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            startingAmount = effectAmount;
        }

        public override int ActivateEffectWithSpecificDice(int effectAmount, GameObject effectOwner, Dice dice)
        {
            bool dieActivates;
            if(necroticPresence)
            {
                // Necrotic presence counts any die that is not the hex tier, but only when
                // IsSourcePlayer reports that the current late action's owner is the player.
                dieActivates = dice.DiceTier != ReferenceSingleton<AssetsReference>.Instance.HexDieTier &&
                    ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance.ActionOwner);
            }
            else
            {
                dieActivates = dice.DiceTier == diceTier;
            }

            if (dieActivates)
            {
                var unitEffects = effectOwner.GetComponent<UnitEffects>();

                //omen logic
                if (effectAmount == -2)
                {
                    // In -2 mode, each matching die fires the omen and the amount never changes.
                    GetCurrentDifficultyLevelOmenLogicActionFace().ActivateOmen(null, null);
                }
                else
                {
                    // For example, amount 3 gives a result of 2 and a decrease, amount 2 gives 1
                    // with a decrease and blinking, and amount 1 fires the omen.
                    int result = effectAmount - 1;

                    //after the every X played dice tier the effect removes itself and generates an anomaly
                    if (effectAmount - 1 == 0)
                    {
                        GetCurrentDifficultyLevelOmenLogicActionFace().ActivateOmen(null, null);

                        //stops blinking behaviour
                        unitEffects.IsEffectActiveGetEffectInstance(this).StopBlinkingFeedback(true);

                        //plays almost disappeared animation
                        unitEffects.IsEffectActive(this, true, true);

                        //stop the logic, allowing the possibility of adding the effect again
                        unitEffects.RemoveEffect(this, false);

                        // The re-add waits one frame after RemoveEffect and restarts the countdown
                        // at startingAmount.
                        InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                        {
                            //need to avoid trying to add this effect to a dead unit
                            if (!effectOwner.GetComponent<CorruptionStats>().IsDefeated())
                            {
                                unitEffects.AddEffect(this, startingAmount, true, false);
                            }
                        }, false);

                        //particle
                        SpawnVFX(4f);

                        if (IsVFXEnabled())
                        {
                            PlayEffectActivationSFX();
                        }
                    }
                    else
                    {
                        unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true, true);
                    }

                    // The result is 1 only when the amount passed in was 2, and the next matching
                    // die then fires the omen.
                    if (result == 1)
                    {
                        unitEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
                    }
                }
            }

            // The amount comes back unchanged, and every stack change goes through UnitEffects.
            return effectAmount;
        }
    }
}
