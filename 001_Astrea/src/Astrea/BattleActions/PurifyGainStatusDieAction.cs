/*
 * Purifies targets through one of two linked actions, chosen by multiplePurifyAction. It then
 * casts the hex action for the same source three frames later through the coroutine handler.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;
    using UnityEngine.Events;
    using GalreNia;
    using NaughtyAttributes;

    [CreateAssetMenu(fileName = "PurifyGainStatusDieAction", menuName = "Data/Battle/Battle Actions/Moonie/PurifyGainStatusDie Action")]
    public class PurifyGainStatusDieAction : BattleAction
    {
        [Header("Purify Gain Status Die Action")]
        [SerializeField]
        private HexAction hexAction;
        public HexAction HexAction => hexAction;

        /// <summary>
        /// Only one of purifyAction and purifiedLightningAction is shown in the inspector and used,
        /// chosen by multiplePurifyAction; the other may stay unassigned.
        /// </summary>
        [SerializeField]
        [HideIf(nameof(multiplePurifyAction))]
        private PurifyAction purifyAction;
        public PurifyAction PurifyAction => purifyAction;

        [SerializeField]
        private bool multiplePurifyAction;
        public bool MultiplePurifyAction => multiplePurifyAction;

        [SerializeField]
        [ShowIf(nameof(multiplePurifyAction))]
        private PurifiedLightningAction purifiedLightningAction;
        public PurifiedLightningAction PurifiedLightningAction => purifiedLightningAction;

        public override void AreaCastTargetAmount(System.Collections.Generic.List<GameObject> targets, int amount, GameObject source)
        {
            if (multiplePurifyAction)
            {
                purifiedLightningAction.AreaCastTargetAmount(targets, amount, source);
            }
            else
            {
                purifyAction.AreaCastTargetAmount(targets, amount, source);
            }

            // The hex cast runs once for the whole area, not per target, and is deferred three
            // frames after the purify call returns.
            ReferenceSingleton<CoroutineHandler>.Instance.InvokeAfterMultipleFrames(3, new UnityAction(() =>
            {
                hexAction.Cast(source);
            }));
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (multiplePurifyAction)
            {
                purifiedLightningAction.CastTargetAmount(target, amount, source);
            }
            else
            {
                purifyAction.CastTargetAmount(target, amount, source);
            }

            ReferenceSingleton<CoroutineHandler>.Instance.InvokeAfterMultipleFrames(3, new UnityAction(() =>
            {
                hexAction.Cast(source);
            }));
        }
    }
}
