/*
 * When activated, this effect spawns its visual effect at the owner for two seconds. It plays the
 * activation sound only while visual effects are enabled, then casts the doom action with
 * doomAmount on one unit chosen by PickRandom from the current active units. Its description
 * inserts that doom action's text, lowercased at the start, into a localized trigger sentence.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EldritchInfluenceEffect", menuName = "Data/Battle/Effects/Enemy/EldritchInfluence Effect")]

    public class EldritchInfluenceEffect : Effect
    {
        [Header("Eldritch Influence")]
        [SerializeField] private DefaultEffectAction doomAction;
        [SerializeField] private int doomAmount;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = localizationManager.GetLocalizedWheneverPlayANonMandatoryVirtue();

            description = Smart.Format(description, doomAction.GetActionDescription(doomAmount).LowercaseFirst());

            return description;
        }
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            SpawnVFX(effectOwner.transform.position, 2f);
            if(IsVFXEnabled())
            {
                PlayEffectActivationSFX();
            }

            doomAction.CastTargetAmount(ListExtensions.PickRandom(currentActiveUnits.GetCurrentActiveUnits(), true), doomAmount);

            // The amount comes back unchanged, so activating this effect does not consume its
            // stacks.
            return amount;
        }
    }
}
