/*
 * Runs one of two actions when a die of the configured tier is played, switching from the primary
 * battle action to a secondary action face once the battle turn counter reaches
 * turnToChangeAction. A start-of-turn callback registered with the turn handler plays the omen
 * feedback on exactly the switch turn, and OmenRemoved unregisters that same delegate. The
 * description builds both versions of the "whenever you play a die" sentence and hands them, with
 * the switch turn, to the localized template.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ApothecarysSecretOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ApothecarysSecretOmenData")]
    public class ApothecarysSecretOmenData : OnSpecificDiceTierOmenData
    {
        /// <summary>
        /// Turns with a counter below this value use BattleAction, and turns at or above it use
        /// secondOmenLogicActionFace; with the default 6, a counter of 5 takes the first branch and
        /// 6 takes the second.
        /// </summary>
        [SerializeField] private int turnToChangeAction = 6;

        OmenInstance omenInstance;
        /// <summary>
        /// Stored so that OmenRemoved can remove the same delegate instance that Initialize added.
        /// </summary>
        System.Action apothecarysSecretOmenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;

            apothecarysSecretOmenAction = () =>
            {
                // Equality rather than >= plays the feedback only on the single turn the switch
                // happens, not on every later turn.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter == turnToChangeAction)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }
            };
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfTurnOmenCheckActivateActions.Add(apothecarysSecretOmenAction);
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfTurnOmenCheckActivateActions.Remove(apothecarysSecretOmenAction);
            base.OmenRemoved();
        }

        protected override void OmenLogicActiveOmen(int actionAmount, GameObject target = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            // Feedback plays on every activation, before either branch is chosen.
            omenInstance.EnqueueOmenFeedbackAndPlay();
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter < turnToChangeAction)
            {
                OmenLogic.ActivateOmen(BattleAction, actionAmount);
            }
            else
            {
                // The secondary face is activated without actionAmount, so that value only matters
                // before the switch turn.
                secondOmenLogicActionFace.ActivateOmen();
            }
        }

        public override string OmenConvertedDescription()
        {
            string neutralAction = localizationManager.GetLocalizedNeutralDie();
            string playNeutralDieString = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedWheneverYouPlayA(), neutralAction);

            string battleActionDescription = playNeutralDieString + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + GetOmenConvertedDescriptionBattleAction().LowercaseFirst();
            string secondaryActionDescription = playNeutralDieString + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + secondOmenLogicActionFace.GetActionDescription().LowercaseFirst();

            // The template receives the switch turn as {0}, the pre-switch sentence as {1} and the
            // post-switch sentence as {2}.
            string firstPartDescription = Smart.Format(GetOmenRawLocalizedDescription(), turnToChangeAction, battleActionDescription, secondaryActionDescription);

            if (corruptionNotIncreasedByCorruptionModifier)
            {
                firstPartDescription += "\n" + localizationManager.GetLocalizedCorruptionNotIncreasedByCorruptionModifier();
            }
            return CheckAppendCounterKeptBetweenBattlesDescription(firstPartDescription);
        }
    }
}
