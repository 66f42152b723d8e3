/*
 * Enemy action that casts its purifyCorruptAction as a RandomAllTargetsLightningAction, passing
 * the dice-based counter and the given amount. With VFX on, a pooled effect starts hidden. After
 * the configured delay it is shown, rewound and its loop sound started, and once the lightning
 * completes it is hidden, returned to the pool after 2 seconds and the sound stopped.
 */
namespace Astrea.BattleActions
{
    using GalreNia;
    using System;
    using UnityEngine;

    [CreateAssetMenu(fileName = "MadnessSurgeAction", menuName = "Data/Battle/Battle Actions/Enemy/MadnessSurge Action")]
    public class MadnessSurgeAction : PurifyCorruptDiceAmountBasedAction
    {
        [Header("Madness Surge")]
        [SerializeField] float delayToStartCorruptedLightningAction;
        [Header("Description")]
        [SerializeField] BattleAction corruptAction;

        public BattleAction CorruptAction { get => corruptAction; }

        /// <summary>
        /// Always castable, whatever dice are held or the computed purify amount.
        /// </summary>
        public override bool CheckConditionToBeCasted(int actionValue)
        {
            return true;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // The as-cast gives null for any other type, so purifyCorruptAction must be a
            // RandomAllTargetsLightningAction.
            RandomAllTargetsLightningAction rataAction = purifyCorruptAction as RandomAllTargetsLightningAction;

            if (this.IsVFXEnabled())
            {
                GameObject vfx = this.GetVFX(0f);
                ParticleEmissionController particleEmissionController = vfx.GetComponent<ParticleEmissionController>();

                particleEmissionController.SetActive(false);

                Action onDelayCastedAction = () =>
                {
                    particleEmissionController.SetActive(true);
                    particleEmissionController.RewindParticles();
                    PlayLoopableSFX();
                };

                Action onActionCompletedAction = () =>
                {
                    particleEmissionController.SetActive(false);
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 2f);
                    this.StopLoopableSFX();
                };

                // Both paths pass PurifyCounter(false) first and amount second; only the VFX path
                // adds the delay and the show and hide callbacks.
                rataAction.CastVariableAndTimesAmountWithActionAndDelayToStart(this.PurifyCounter(false), amount, source,
                    delayToStartCorruptedLightningAction, onActionCompletedAction, null, onDelayCastedAction);
            }
            else
                rataAction.CastVariableAndTimesAmount(this.PurifyCounter(false), amount, source);
        }
    }
}
