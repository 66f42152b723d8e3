/*
 * Extends the draw-additional-die omen so it also grants a starting effect to companions.
 * Initialize runs the base die registration, records the effect in the sentinel starting-effect
 * list, and merges it into each runtime companion's added starting effects. It then re-runs effect
 * initialization on every active companion object so the change shows at once. OmenRemoved only
 * takes the effect back out of the sentinel list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ArtisanStaffOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ArtisanStaffOmenData")]
    public class ArtisanStaffOmenData : DrawAdditionalDieOmenData
    {
        /// <summary>
        /// Localization key for the line announcing the effect that sentinels gain.
        /// </summary>
        private const string sentinelsGainEffectID = "SentinelsGainEffect";

        [Header("Artisan Staff")]
        [SerializeField] StartingEffect startingEffect;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);
            ReferenceSingleton<MiscOmensHandler>.Instance.SentinelStartingEffectOmenList.Add(startingEffect);

            //Make it be active from the start
            List<RuntimeCompanion> companions = ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.RuntimeCompanions;
            for (int i = 0; i < companions.Count; i++)
            {
                bool foundEffect = false;
                // Matching is by Effect, so a second copy of the same effect adds its amount onto
                // the existing entry instead of adding a new one; every matching entry is
                // increased.
                for (int j = 0; j < companions[i].StartingEffectsAdded.Count; j++)
                {
                    if(companions[i].StartingEffectsAdded[j].Effect == startingEffect.Effect)
                    {
                        companions[i].StartingEffectsAdded[j].IncreaseEffectAmount(startingEffect.EffectAmount);
                        foundEffect = true;
                    }
                }

                // Only companions with no matching entry get the startingEffect object itself
                // appended.
                if(!foundEffect)
                {
                    companions[i].StartingEffectsAdded.Add(startingEffect);
                }
            }

            //Update all companions       
            List<GameObject> companionList = ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.ActiveCompanions;
            for (int i = 0; i < companionList.Count; i++)
            {
                companionList[i].GetComponent<CompanionInitializer>().InitializeCompanionEffects(false, false);
            }
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            ReferenceSingleton<MiscOmensHandler>.Instance.SentinelStartingEffectOmenList.Remove(startingEffect);
        }

        public override string OmenConvertedDescription()
        {
            // The effect name is first wrapped in the localized infinity format, then inserted
            // into the sentinels-gain text; the die line follows on its own line.
            return Smart.Format(localizationManager.GetLocalizedString(sentinelsGainEffectID),
                Smart.Format(localizationManager.GetLocalizedInfinity(), startingEffect.Effect.GetEffectName()))
                +"\n"+GetDrawAdditionalDieDescription(additionalDieAmount);
        }
    }
}
