/*
 * Activation lowers the owner's empower effect by the amount and casts the doom action on the
 * owner with the same amount. The description mirrors this with an end-of-turn phrase, the doom
 * description and the decrease phrase.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "SunkenCurseEffect", menuName = "Data/Battle/Effects/Cellarius/SunkenCurse Effect")]
    public class SunkenCurseEffect : Effect
    {
        [SerializeField] private Effect empowerEffect;
        [SerializeField] private DefaultEffectAction doomAction;
        
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheEndOfYourTurn(false), doomAction.GetActionDescription(amount).LowercaseFirst().RemoveLast(), localizationManager.GetLocalizedDecreaseEffect(empowerEffect, amount, false).LowercaseFirst());
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            // Runs at once instead of through the actions queue, and returns the amount unchanged.
            effectOwner.GetComponent<UnitEffects>().DecreaseEffect(empowerEffect, amount);
            doomAction.CastTargetAmount(effectOwner, amount);
            return amount;
        }
    }
}
