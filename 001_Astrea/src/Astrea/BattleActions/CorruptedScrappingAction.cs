/*
 * Sacrifices the corrupted animal with the lowest corruption that is not the corruption source. It
 * then fires an omen with a battle action whose amount scales with that animal's corruption.
 * CastAmount picks the minion from the shared CurrentCorruptedAnimals, reads its corruption,
 * defeats it and activates the omen. With VFX disabled the omen fires at once. With VFX enabled it
 * goes through two nested delayed callbacks: startVfxDelay before the sound and VFX, then
 * activateEffectVfxDelay more before the omen.
 */
using UnityEngine;
using GalreNia;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CorruptedScrappingAction", menuName = "Data/Battle/Battle Actions/Enemy/CorruptedScrapping Action")]
    public class CorruptedScrappingAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField]
        private BattleAction battleAction;

        [SerializeField]
        private OmenLogic omenLogic;

        [SerializeField] private float startVfxDelay;
        [SerializeField] private float activateEffectVfxDelay;

        public BattleAction BattleAction => battleAction;

        public override void CastAmount(int amount, GameObject source)
        {
            GameObject minionToScrap = currentCorruptedAnimals.GetEnemyWithLowestCorruptionNotCorruptionSource();
            // If no minion qualifies, the action does nothing at all, and no omen fires.
            if (minionToScrap == null)
                return;

            CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStatsObject = minionToScrap.GetComponent<CorruptedAnimalCorruptionStats>();
            // Corruption is captured before InstantlyDefeatEnemy and truncated before the
            // multiply: corruption 3.6 with amount 2 gives 6.
            int actionAmount = (int)corruptedAnimalCorruptionStatsObject.CurrentCorruption * amount;

            if (IsVFXEnabled())
            {
                minionToScrap.GetComponent<CorruptedAnimalCorruptionStats>().InstantlyDefeatEnemy();

                // The callbacks close over minionToScrap and actionAmount, so they use this call's
                // values even though the minion is already defeated by then.
                InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, startVfxDelay, delegate ()
                 {
                     PlaySFX();
                     SpawnVFX(GetVFXOwnerPosition(minionToScrap), 5f);

                     InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, activateEffectVfxDelay, delegate ()
                     {
                         // needs to be a delay since the damage vfx is slower
                         omenLogic.ActivateOmen(battleAction, actionAmount, null, source);
                     });
                 });
            }
            else
            {
                minionToScrap.GetComponent<CorruptedAnimalCorruptionStats>().InstantlyDefeatEnemy();
                omenLogic.ActivateOmen(battleAction, actionAmount, null, source);
            }
        }
    }
}
