/*
 * Purifies targets by one plus the player's current chanting stacks through the purify action's
 * chanting path and spawns VFX on each target. It then grants the player a fixed number of
 * chanting stacks through the linked effect action.
 */
namespace Astrea.BattleActions
{
    using System.Collections.Generic;
    using GalreNia;
    using UnityEngine;

    [CreateAssetMenu(fileName = "ChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/Chanting Action")]
    public class ChantingAction : BattleAction
    {
        [Header("Chanting Action")]
        [SerializeField]
        private PurifyAction purifyAction;

        [SerializeField]
        private ChantingEffect chantingEffect;
        public ChantingEffect ChantingEffect => chantingEffect;

        [SerializeField]
        protected DefaultEffectAction gainChantingEffectAction;
        public DefaultEffectAction GainChantingEffectAction => gainChantingEffectAction;

        [SerializeField]
        private int gainChantingEffectAmount;
        public int GainChantingEffectAmount => gainChantingEffectAmount;

        /// <summary>
        /// Counts only the stacks on the player object, whatever the source; e.g. 3 stacks give a
        /// purify of 4 and none gives 1.
        /// </summary>
        public int PurifyAmount()
        {
            var amount = 0;

            amount = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActiveGetAmount(chantingEffect);

            return 1 + amount;
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            // PurifyAmount is read before AddChantingToPlayer, so stacks gained by this cast only
            // raise the next one.
            purifyAction.CastTargetAmountChanting(target, PurifyAmount(), source);

            AddChantingToPlayer(source, gainChantingEffectAmount);

            SpawnVFX(GetVFXOwnerPosition(target));
        }

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            purifyAction.AreaCastTargetAmountChanting(targets, PurifyAmount(), source);

            for (int i = 0; i < targets.Count; i++)
            {
                SpawnVFX(GetVFXOwnerPosition(targets[i]));
            }

            // Area casts grant chanting once for the whole cast, not once per target.
            AddChantingToPlayer(source, gainChantingEffectAmount);
        }

        protected void AddChantingToPlayer(GameObject source, int amount)
        {
            // Always goes to the player object; the caster is passed through only as the source.
            gainChantingEffectAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, amount, source);
        }
    }
}
