/*
 * Enemy effect that checks the amount it receives against a threshold each time it is initialized
 * or increased. At or above the threshold, an omen corrupts by a set amount, and the effect is
 * flagged on its owner and then removed. Below it, only the normal sound and visual play.
 * Initialize goes straight through EffectIncreased, so a starting amount already at the threshold
 * fires at once.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedAstriumEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedAstrium Effect")]
    public class CorruptedAstriumEffect : Effect
    {
        [Header("Corrupted Astrium")]
        [SerializeField] private int amountToTriggerCorruptedAstrium;
        [SerializeField] private OmenLogic omenLogic;
        [SerializeField] private int corruptAmount;
        [SerializeField] private CorruptAction corruptAction;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return localizationManager.GetLocalizedWhenReachEffectActivateBaseFormatted(amountToTriggerCorruptedAstrium.ToString(), this, corruptAction.GetActionDescription(corruptAmount), amountToTriggerCorruptedAstrium.ToString());
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Uses the amount passed in by the caller. With a threshold of 5, passing 5 fires the
            // omen and passing 4 only plays the lighter sound and visual.
            if (effectAmount >= amountToTriggerCorruptedAstrium)
            {
                UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();

                omenLogic.ActivateOmen(null, corruptAmount, null, null, CorruptionPurifyModifierEnum.NONE, false);
                unitEffects.IsEffectActive(this, true, true);
                unitEffects.IsEffectActiveRemoveEffect(this, false);

                PlaySecondEffectActivationSFX();
                SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 3f);
            }
            else
            {
                PlayEffectActivationSFX();
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 3f);
            }
        }
    }
}
