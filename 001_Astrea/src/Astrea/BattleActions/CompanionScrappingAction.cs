/*
 * Scraps a chosen companion. It first blocks interaction and lets HeveliusOmensHandler react to
 * the target. It then instantly defeats the target through its CompanionCorruptionStats. One frame
 * past BattleHandler's corruption-update wait, it fires the configured battleAction through
 * omenLogic with the computed amount. When useCompanionCurrentCorruptionAsAmount is set, that
 * amount comes from the gap between the companion's maximum and current corruption, read before
 * the defeat call. Casting needs at least one active companion in currentCompanions.
 */
using Astrea.AssetsReferences;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenuAttribute(fileName = "CompanionScrappingAction",
    menuName = "Data/Battle/Battle Actions/Hevelius/CompanionScrapping Action")]

    public class CompanionScrappingAction : BattleAction
    {
        [Header("Sacrifice Companion Action")]
        [SerializeField] private CurrentCompanions currentCompanions = null;
        [SerializeField] protected BattleAction battleAction = null;
        [SerializeField] private OmenLogic omenLogic = null;
        [SerializeField] private bool useCompanionCurrentCorruptionAsAmount = false;
        [SerializeField] private bool energizedScrapping = false;
        [SerializeField] private bool restorePreviousEffects = false;
        public BattleAction BattleAction { get => battleAction; }
        public bool EnergizedScrapping { get => energizedScrapping; }

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return IsAnyCompanionAlive();
        }

        /// <summary>
        /// True when currentCompanions lists at least one active companion; CleverScrappingAction
        /// relies on it too.
        /// </summary>
        protected bool IsAnyCompanionAlive()
        {
            return currentCompanions.ActiveCompanions.Count > 0;
        }

        /// <summary>
        /// The restorePreviousEffects mark is placed on the target before it is defeated.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);

            //Check restorePreviousEffects
            if (restorePreviousEffects)
                target.GetComponent<CompanionEffects>().SetNextTimeRepairedRestorePreviousEffects(true);

            ReferenceSingleton<HeveliusOmensHandler>.Instance.OnSentinelsCorruptedActivateShiningApparatus(target);
            // Worked example for the flag: amount 2, MaxCorruption 10 and CurrentCorruption 4 give
            // 2 * (10 - 4) = 12. Each corruption value is truncated to int before the subtraction.
            CompanionCorruptionStats corruptionStats = target.GetComponent<CompanionCorruptionStats>();

            //If scrapping is supposed to consume all corruption, the amount is scaled by the sacrificed character's remaining corruption
            if (useCompanionCurrentCorruptionAsAmount)
                amount *= (int)corruptionStats.MaxCorruption - (int)corruptionStats.CurrentCorruption;

            corruptionStats.InstantlyDefeatCompanionScrapping(this);
            // The lambda captures the amount already computed, and it runs
            // FramesToWaitToUpdateCorruption plus one frames later.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, () =>
            {
                omenLogic.ActivateOmen(battleAction, amount, target, source, CorruptionPurifyModifierEnum.NONE);
                CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            });
        }
        /// <summary>
        /// This ignores any incoming amount and never applies restorePreviousEffects. The omen gets
        /// EffectsValues.NO_VALUE unless the flag supplies MaxCorruption - CurrentCorruption, for
        /// example 10 - 4 = 6.
        /// </summary>
        public override void CastTarget(GameObject target, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);
            ReferenceSingleton<HeveliusOmensHandler>.Instance.OnSentinelsCorruptedActivateShiningApparatus(target);
            CompanionCorruptionStats corruptionStats = target.GetComponent<CompanionCorruptionStats>();

            int actionValue = EffectsValues.NO_VALUE;
            //If scrapping is supposed to consume all corruption, the sacrificed character's remaining corruption is used as the amount
            if (useCompanionCurrentCorruptionAsAmount)
                actionValue = (int)corruptionStats.MaxCorruption - (int)corruptionStats.CurrentCorruption;

            corruptionStats.InstantlyDefeatCompanionScrapping(this);
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, () =>
            {
                omenLogic.ActivateOmen(battleAction, actionValue, target, source, CorruptionPurifyModifierEnum.NONE);
                CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            });
        }
        /// <summary>
        /// The sound plays only when VFX are enabled, while SpawnVFX is called in every case.
        /// </summary>
        public void SpawnScrappingVFX(GameObject target)
        {
            if (IsVFXEnabled())
                PlaySFX();

            SpawnVFX(GetVFXOwnerPosition(target), 4f);
        }
    }
}
