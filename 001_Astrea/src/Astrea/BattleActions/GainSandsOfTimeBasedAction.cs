/*
 * Base for actions that play their sound, spawn a visual at the player and grant sands of time
 * through a configured effect action. Subclasses override GetSandsOfTimeAmount to decide how much,
 * and the base version returns 0.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    public class GainSandsOfTimeBasedAction : BattleAction
    {
        [Header("Rewind")]
        [SerializeField] private DefaultEffectAction gainSandsOfTimeEffectAction;
        public DefaultEffectAction GainSandsOfTimeEffectAction { get => gainSandsOfTimeEffectAction; }

        public virtual int GetSandsOfTimeAmount(int amount = 0)
        {
            return 0;
        }

        /// <summary>
        /// This path calls GetSandsOfTimeAmount with its default of 0, so an override that scales
        /// by amount grants nothing here.
        /// </summary>
        public override void CastTarget(GameObject target, GameObject source)
        {
            PlaySFX();
            SpawnVFXOnPlayerPosition(4f);
            gainSandsOfTimeEffectAction.CastTargetAmount(target, GetSandsOfTimeAmount(), source);
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            PlaySFX();
            SpawnVFXOnPlayerPosition(4f);
            gainSandsOfTimeEffectAction.CastTargetAmount(target, GetSandsOfTimeAmount(amount), source);
        }
    }
}
