/*
 * Passes configured starting effects to the shared manager's sentinel list, and describes the
 * modifier using the first effect's name.
 */
using GalreNia.ObjectManagement;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "SentinelStartingEffectsRunModifier", menuName = "Data/RunModifiers/SentinelStartingEffectsRunModifier", order = 0)]
    public class SentinelStartingEffectsRunModifier : RunModifier
    {
        private const string sentinelsGainEffectID = "SentinelsGainEffect";
        [Header("Specifics")]
        [SerializeField] StartingEffect[] startingEffects;
        public override void Initialize()
        {
            // Appends rather than replaces, so effects from several such modifiers build up in the
            // one list.
            ReferenceSingleton<RunModifiersManager>.Instance.SentinelStartingEffectsRunModifiers.AddRange(startingEffects);
        }
        /// <summary>
        /// The first effect's name is formatted into the infinity string, and that result fills the
        /// sentinels-gain text, so the configured array needs at least one entry.
        /// </summary>
        public override string GetLocalizedDescription()
        {
            return Smart.Format(localizationManager.GetLocalizedString(sentinelsGainEffectID), Smart.Format(localizationManager.GetLocalizedInfinity(), startingEffects.First().Effect.GetEffectName()));
        }
    }
}
