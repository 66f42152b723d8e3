/*
 * Purifies and then, three frames later, applies a debuff through an omen logic object. The purify
 * and debuff amounts swap roles depending on isAmountPurify.
 */
namespace Astrea.BattleActions
{
    using System.Collections.Generic;
    using GalreNia;
    using NaughtyAttributes;
    using UnityEngine;
    using UnityEngine.Events;

    [CreateAssetMenu(fileName = "PurifyWithBadEffectAction", menuName = "Data/Battle/Battle Actions/Purification Actions/PurifyWithBadEffect Action")]
    public class PurifyWithBadEffectAction : BattleAction
    {
        [Header("Purify With Bad Effect Action")]
        [SerializeField]
        private BattleAction purifyAction;
        public BattleAction PurifyAction => purifyAction;

        [SerializeField]
        private OmenLogic targetToApplyDebuffLogic;

        [SerializeField]
        private DefaultEffectAction defaultEffectAction;
        public DefaultEffectAction DefaultEffectAction => defaultEffectAction;

        [SerializeField]
        [ShowIf(nameof(isAmountPurify))]
        private int effectAmount;
        public int EffectAmount => effectAmount;

        [SerializeField]
        private bool isAmountPurify;
        public bool IsAmountPurify => isAmountPurify;

        [SerializeField]
        [HideIf(nameof(isAmountPurify))]
        private int purifyAmount;
        public int PurifyAmount => purifyAmount;

        /// <summary>
        /// With isAmountPurify, the cast amount purifies and effectAmount sets the debuff;
        /// otherwise purifyAmount purifies and the cast amount sets the debuff. For example, with
        /// amount 4, purifyAmount 2 and effectAmount 1, true gives purify 4 and debuff 1, while
        /// false gives purify 2 and debuff 4.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            purifyAction.CastTargetAmount(target, isAmountPurify ? amount : purifyAmount, source);

            SpawnVFXOnPlayerPosition(4f);

            PlaySFX();

            ReferenceSingleton<CoroutineHandler>.Instance.InvokeAfterMultipleFrames(3, new UnityAction(() =>
            {
                targetToApplyDebuffLogic.ActivateOmen(defaultEffectAction, isAmountPurify ? effectAmount : amount, target, source);
            }));
        }

        /// <summary>
        /// Area casts skip the player-position VFX and the SFX, and pass a null target to the omen
        /// logic instead of a specific one.
        /// </summary>
        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            purifyAction.AreaCastTargetAmount(targets, isAmountPurify ? amount : purifyAmount, source);

            ReferenceSingleton<CoroutineHandler>.Instance.InvokeAfterMultipleFrames(3, new UnityAction(() =>
            {
                targetToApplyDebuffLogic.ActivateOmen(defaultEffectAction, isAmountPurify ? effectAmount : amount, null, source);
            }));
        }
    }
}
