/*
 * Turns dice rerolls into an omen. ActivateAction fires the configured battle action through
 * OmenLogic, with a strength scaled by dice rerolled, actionValue and stacks. When VFX are on, the
 * omen is delayed by vfxDelay.
 */
using GalreNia;
using Astrea;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "OnDiceRerollEffect", menuName = "Data/Battle/Effects/Enemy/OnDiceReroll Effect")]
    public class OnDiceRerollEffect : Effect
    {
        [SerializeField] private BattleActions.BattleAction battleAction;
        [SerializeField] private OmenLogic omenLogic;
        [SerializeField] private float vfxDelay;
        [SerializeField] private int actionValue = 1;
        /// <summary>
        /// When false, the description shows actionValue instead of the stack amount.
        /// </summary>
        [SerializeField] private bool useAmountOnDescription;
        [SerializeField] private bool rollingStars;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), battleAction.GetActionDescription(useAmountOnDescription ? amount : actionValue).LowercaseFirst().RemoveLast());
        }

        public void ActivateAction(GameObject effectOwner, int diceRerolledAmount, int effectAmount)
        {
            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true);
            // The VFX is spawned before the enabled check; only the SFX and the delay depend on
            // it.
            SpawnVFX(4f);
            if (IsVFXEnabled())
            {
                PlayEffectActivationSFX();
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, vfxDelay, () =>
                {
                    // Example: 2 dice rerolled, an actionValue of 1 and 3 stacks give an omen
                    // value of 6; any zero factor gives 0.
                    omenLogic.ActivateOmen(battleAction, diceRerolledAmount * actionValue * effectAmount);
                });
            }
            else
            {
                omenLogic.ActivateOmen(battleAction, diceRerolledAmount * actionValue * effectAmount);
            }

        }
    }
}
