/*
 * Wraps an inner effect that CorruptionLinkEffect places on the corruption source. Plain
 * activation, activation with a source, and removal are forwarded to the inner effect. Both
 * activation paths return the incoming amount unchanged. The description is the inner effect's
 * text plus a localized line naming which sentinel keeps the link alive.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptionSourceCorruptionLinkEffect", menuName = "Data/Battle/Effects/Enemy/CorruptionSourceCorruptionLink Effect")]
    public class CorruptionSourceCorruptionLinkEffect : Effect
    {
        private const string corruptedLinkEffectStayActiveID = "CorruptedLinkEffectStayActive";

        [Header("Possible Effects")]
        [SerializeField] private Effect effect;

        /// <summary>
        /// When set, the inner description is built with INFINITY instead of the real amount.
        /// </summary>
        [SerializeField] private bool hiddenLink;

        [SerializeField] private CorruptionLinkEffect corruptionLinkEffect;

        public Effect Effect => effect;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedTarget = "Corrupted Sentinel";

            if (effectOwner != null)
            {
                if (GameScenesUtils.IsBattleScene() && effectOwner.GetComponent<CorruptedAnimalInitializer>())//en glossary english es necesario que no explote
                {
                    // When the owner is CorruptedHevelius, the target is named as the assistant;
                    // any other battle owner names the sentinel. Both keys come from the linked
                    // CorruptionLinkEffect.
                    if (effectOwner.GetComponent<CorruptedAnimalInitializer>().CorruptedAnimalData.CorruptedAnimalName == "CorruptedHevelius")
                    {
                        localizedTarget = localizationManager.GetLocalizedString(corruptionLinkEffect.CorruptedAssistantID);
                    }
                    else
                    {
                        localizedTarget = localizationManager.GetLocalizedString(corruptionLinkEffect.CorruptedSentinelID);
                    }
                }
            }
            else
            {
                localizedTarget = localizationManager.GetLocalizedString("CorruptedSentinel");
            }

            string localizedDescription = Smart.Format(localizationManager.GetLocalizedString(corruptedLinkEffectStayActiveID), localizedTarget);

            return effect.GetEffectDescription(hiddenLink ? EffectsValues.INFINITY : amount) + "\n" + localizedDescription;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            effect.ActivateEffect(effectAmount, effectOwner);

            // Returns the received amount whatever the inner effect returns, so activation leaves
            // this stack as it was.
            return effectAmount;
        }

        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            effect.ActivateEffectWithSource(effectAmount, effectOwner, source);

            return effectAmount;
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            effect.RemoveEffect(effectAmount, effectOwner);
        }
    }
}
