/*
 * Replaces the inherited overcorrupt delegate with one that casts a purified lightning action at
 * the overcorrupted enemy, scaled by the current soul heat counter. It builds omenAction itself
 * and registers it through the inherited helper without calling base.Initialize. The inherited
 * OmenRemoved removes it.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PyramidalAnomalyOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/PyramidalAnomaly Omen Data")]
    public class PyramidalAnomalyOmenData : OnEnemyOverCorruptedOmenData
    {
        [Header("PyramidalAnomalyOmenData")]
        [SerializeField]
        private SoulHeat soulHeat;

        [SerializeField]
        private PurifiedLightningAction purifiedLightningAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (overCorruptedEnemy) =>
            {
                int soulHeatCounter = soulHeat.SoulHeatCounter;
                // With a counter of zero or less, nothing happens and no feedback plays.
                if (soulHeatCounter > 0)
                {
                    System.Action damageFunction = null;
                    PlayerEffects playerEffects = BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
                    if (playerEffects.IsFlammableChakramActive())
                    {
                        // The extra damage callback is supplied only while flammable chakram is
                        // active; otherwise null is passed.
                        damageFunction = () => playerEffects.IsFlammableChakramActiveApplyRelief(overCorruptedEnemy);
                    }

                    // Feedback is handed to the action as a callback rather than played here, so
                    // it plays when that action invokes it.
                    purifiedLightningAction.SingleTargetCastDefaultBeforeMainActionCoroutine(overCorruptedEnemy, soulHeatCounter, ActionValue, null, damageFunction, () => omenInstance.EnqueueOmenFeedbackAndPlay());
                }
            };

            SetMiscOmensHandlerOmenAction();
        }

        public override string OmenConvertedDescription()
            => $"{GetOverCorruptChantDescription()}{localizationManager.GetLocalizedWhereXTimes(GetLocalizedOmenLogicDescription().RemoveLast(), false, localizationManager.GetLocalizedString("Sandstorm_D"))}\n{GetOmenRawLocalizedDescription()}";
    }
}
