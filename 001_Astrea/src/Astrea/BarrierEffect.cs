/*
 * Describes a barrier in text built from the localized description, a "then decrease by 1" phrase
 * and appended text. On Initialize, and on every increase, it checks whether the owner is the
 * player or a sentinel. If so, it runs an activation check for the charged-body effect on the
 * player's UnitEffects.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BarrierEffect", menuName = "Data/Battle/Effects/Barrier Effect")]
    public class BarrierEffect : Effect
    {
        [SerializeField] private PlayerEffectsList playerEffectsList;


        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // The decrease phrase is built for a fixed value of 1, so the text is the same for
            // every amount passed in.
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedThenDecreaseEffect(this, 1, false)) + AppendedDescription();
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // A sentinel owner also leads to the player's UnitEffects, not the sentinel's own.
            if (ReferenceSingleton<BattleHandler>.Instance.IsTargetPlayer(effectOwner) 
                || ReferenceSingleton<BattleHandler>.Instance.IsTargetSentinel(effectOwner))
            {
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActiveWithActivation(playerEffectsList.ChargedBodyEffect, false, true);
            }
        }
    }
}
