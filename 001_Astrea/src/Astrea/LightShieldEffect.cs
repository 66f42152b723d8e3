/*
 * Describes the light shield with either an X placeholder or its amount, plus an
 * until-start-of-your-next-turn phrase. First application and later increases both route through
 * EffectIncreased. When the shield's owner is the player or a sentinel, EffectIncreased activates
 * the charged body effect on the player's UnitEffects.
 */
using Astrea;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LightShieldEffect", menuName = "Data/Battle/Effects/LightShield Effect")]
    public class LightShieldEffect : Effect
    {
        /// <summary>
        /// The player object that receives the charged body activation; it is used even when the
        /// shield's owner is a sentinel rather than the player.
        /// </summary>
        [Header("On Purified Armor Effects")]
        [SerializeField]
        private GameObjectReference playerGameObjectReference;

        [SerializeField]
        private PlayerEffectsList playerEffectsList;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedDescription = "";
            // NO_VALUE selects the X-placeholder form; otherwise the amount and the turn phrase
            // fill the first two format slots.
            if (amount == EffectsValues.NO_VALUE)
            {
                localizedDescription = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(), GetNumberToReplaceWithX(),
                    localizationManager.GetLocalizedUntilStartOfYourNextTurn());
            }
            else
            {
                localizedDescription = Smart.Format(GetLocalizedDescription(), amount, localizationManager.GetLocalizedUntilStartOfYourNextTurn());
            }

            return localizedDescription + AppendedDescription();
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Reuses the increase logic so that the first application has the same side effect as
            // each later increase.
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsTargetPlayer(effectOwner) || ReferenceSingleton<BattleHandler>.Instance.IsTargetSentinel(effectOwner))
            {
                playerGameObjectReference.value.GetComponent<UnitEffects>()
                    .IsEffectActiveWithActivation(playerEffectsList.ChargedBodyEffect);
            }
        }
    }
}
