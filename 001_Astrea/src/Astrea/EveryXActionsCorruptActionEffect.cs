/*
 * This countdown effect fires a corrupting omen whenever its stack runs out. Initialize stores the
 * amount the effect was added with as startingAmount, and both the description and the countdown
 * restart use it. An activation counts only when there is no current action instance or the action
 * belongs to a companion. A counted activation lowers the stack by one, or, at a stack of 1,
 * restarts the countdown and fires the omen. When anomalyLevel is set, the name and description
 * come from anomaly-level strings and the omen is tagged as an anomaly corruption.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EveryXActionsCorruptActionEffect", menuName = "Data/Battle/Effects/Enemy/EveryXActionsCorruptAction Effect")]
    public class EveryXActionsCorruptActionEffect : Effect
    {
        private const string anomalyLevelEveryXActionsNameID = "AnomalyLevelEveryXActionsName";
        private const string anomalyLevelXEveryXActionsBaseID = "AnomalyLevelXEveryXActionsBase";
        private const string anomalyLevelXActionsRemainingID = "AnomalyLevelXActionsRemaining";

        [Header("State One")]
        [SerializeField] private int corruptAmount;

        [SerializeField] private OmenLogic omenLogic;
        [SerializeField, HideIf("anomalyLevel")] private SingularityGoddessEffect singularityGoddessEffect;

        [SerializeField] private bool anomalyLevel;

        [Header("Description")]
        [SerializeField, ShowIf("anomalyLevel")] private BattleActions.BattleAction corruptAction;
        [SerializeField, ShowIf("anomalyLevel")] private int anomalyLevelValue;

        /// <summary>
        /// This field is kept out of the serialized asset data and is written only by Initialize.
        /// It lives on the effect asset itself, so it holds the amount from the most recent
        /// Initialize call.
        /// </summary>
        [System.NonSerialized] private int startingAmount;
        public int CorruptAmount => corruptAmount;
        public BattleActions.BattleAction CorruptAction => corruptAction;

        public override string GetEffectName()
        {
            if (anomalyLevel)
            {
                return Smart.Format(localizationManager.GetLocalizedString(anomalyLevelEveryXActionsNameID), anomalyLevelValue);
            }
            else
            {
                return base.GetEffectName();
            }
        }

        /// <summary>
        /// Anomaly mode returns an empty string here because GetEffectDescription builds that text
        /// from its own anomaly-level keys.
        /// </summary>
        protected override string GetLocalizedDescription()
        {
            if (anomalyLevel)
            {
                return "";
            }

            return base.GetLocalizedDescription();
        }
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = "";
            if (!anomalyLevel)
            {
                // The placeholders get, in order, the corruption amount, the countdown length and
                // the actions still remaining. For example, corruptAmount 2, startingAmount 3 and
                // amount 1 fill slots 0, 1 and 2 with 2, 3 and 1.
                description = Smart.Format(GetLocalizedDescription(), corruptAmount, startingAmount, amount);
            }
            else
            {
                // The anomaly text joins three lines: the corrupt action's description
                // (capitalized and trimmed by RemoveLastIfNotJapaneseNorKorean) together with the
                // countdown length, a fixed localized line, and the remaining count.
                description = Smart.Format(localizationManager.GetLocalizedString(anomalyLevelXEveryXActionsBaseID), 
                                                LanguagesIndexes.RemoveLastIfNotJapaneseNorKorean(corruptAction.GetActionDescription(corruptAmount).UppercaseFirst()), startingAmount) + "\n" + 
                                                ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ReceiveCorruptionAnomalyLevelNonModified") + "\n" + 
                                                Smart.Format(localizationManager.GetLocalizedString(anomalyLevelXActionsRemainingID), amount);
            }

            return description;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            startingAmount = effectAmount;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            var battleManager = ReferenceSingleton<BattleHandler>.Instance;
            //if the actions isn't from an unit
            ActionInstance actionInstance = battleManager.LateCurrentActionInstance;
            // The countdown advances only for companion-owned actions or when no action instance
            // is current; any other owner returns the amount untouched.
            if(actionInstance != null && actionInstance.DiceOwnerEnum != DiceOwnerEnum.COMPANION)
            {
                return effectAmount;
            }

            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();

            // For example, 3 stacks leave a counter of 2, and 1 stack leaves 0, which is the
            // firing case below.
            int remainingEveryXActionsLogicCounter = effectAmount - 1;

            //corrupts as EveryXActions counter reach 0.
            if (effectAmount - 1 == 0)
            {
                //particle
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 5f);
                PlayEffectActivationSFX();

                // Removing the effect and adding it again at startingAmount restarts the countdown
                // before the omen fires.
                if (anomalyLevel)
                {
                    unitEffects.RemoveEffect(this, false);
                    unitEffects.AddEffect(this, startingAmount, true, true);
                }
                else
                {
                    // Outside anomaly mode, the countdown restarts only while the goddess effect
                    // reports state one and is not changing state. Otherwise the effect is neither
                    // removed nor decreased, so it stays at 1 and the next counted action fires
                    // the omen again.
                    if (singularityGoddessEffect.StateOne && !singularityGoddessEffect.ChangingAstreaState)
                    {
                        unitEffects.RemoveEffect(this, false);
                        unitEffects.AddEffect(this, startingAmount, true, true);
                    }
                }
                // The omen fires after any restart, tagged ANOMALY or NONE depending on
                // anomalyLevel.
                omenLogic.ActivateOmen(corruptAction, corruptAmount, source: effectOwner, corruptionPurifyModifierEnum: anomalyLevel ? 
                                        CorruptionPurifyModifierEnum.ANOMALY : CorruptionPurifyModifierEnum.NONE);
            }
            else
            {
                // Any step before the last lowers the stack by one.
                unitEffects.IsEffectActiveAndDecreaseEffect(this, 1, true, true);
            }

            // The counter is 1 only when the amount passed in was 2. In that case the effect
            // instance starts its blinking feedback, and the next counted action fires.
            if (remainingEveryXActionsLogicCounter == 1)
            {
                unitEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
            }

            return effectAmount;
        }
    }
}
