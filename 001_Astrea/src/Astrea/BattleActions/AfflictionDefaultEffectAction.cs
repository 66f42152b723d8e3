/*
 * Extends the default effect action with omen triggers that fire when a player or companion source
 * applies an affliction. Single and area casts first run the base cast and then fire the
 * single-time omens once with the cast amount. DefaultCast fires the multiple-times omens before
 * delegating to the base. It also adds enemy-only omens when a non-enemy, non-null source hits an
 * enemy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AfflictionDefaultEffectAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/AfflictionDefaultEffect Action")]
    public class AfflictionDefaultEffectAction : DefaultEffectAction
    {
        /// <summary>
        /// An area cast fires the single-time omens once for the whole cast, with a null target,
        /// not once per target.
        /// </summary>
        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            base.AreaCastTargetAmount(targets, amount, source);

            ActivateOnCorruptAfflictionSingleTimeOmens(null, amount, source);
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            base.CastTargetAmount(target, amount, source);

            ActivateOnCorruptAfflictionSingleTimeOmens(target, amount, source);
        }

        /// <summary>
        /// Fires only when the source belongs to the player or a companion. The amount is passed
        /// through unchanged.
        /// </summary>
        private void ActivateOnCorruptAfflictionSingleTimeOmens(GameObject target, int amount, GameObject source)
        {
            BattleHandler battleHandler = ReferenceSingleton<BattleHandler>.Instance;

            if (battleHandler.IsSourcePlayer(source) || battleHandler.IsSourceCompanions(source))
            {
                ReferenceSingleton<SothisOmensHandler>.Instance.ActivateOnCorruptAfflictionSingleTimeOmens(amount);
            }
        }

        public override void DefaultCast(GameObject target, int amount, GameObject source, bool effectFeedback, bool gainingEffectVFXAndSFX)
        {
            BattleHandler battleHandler = ReferenceSingleton<BattleHandler>.Instance;

            if (battleHandler.IsSourcePlayer(source) || ReferenceSingleton<BattleHandler>.Instance.IsSourceCompanions(source))
            {
                ReferenceSingleton<SothisOmensHandler>.Instance.ActivateOnCorruptAfflictionMultipleTimesOmens(target, amount);
            }

            // A null source skips this block. For an enemy target, the misc corrupt-enemy omen
            // also needs the Behenian Hourglass check, while the Sothis enemy omen fires on every
            // enemy hit.
            if (!battleHandler.IsSourceEnemy(source) && source != null)
            {
                if (battleHandler.IsTargetEnemy(target))
                {
                    if (ReferenceSingleton<SothisOmensHandler>.Instance.IsBehenianHourglassActive())
                    {
                        ReferenceSingleton<MiscOmensHandler>.Instance.ActivateOnCorruptEnemyOmens(target, amount);
                    }

                    ReferenceSingleton<SothisOmensHandler>.Instance.ActivateOnCorruptAfflictionEnemyMultipleTimesOmens(amount);
                }
            }

            // Here the omen triggers run before the base cast, unlike the single-time omens above,
            // which run after it.
            base.DefaultCast(target, amount, source, effectFeedback, gainingEffectVFXAndSFX);
        }
    }
}
