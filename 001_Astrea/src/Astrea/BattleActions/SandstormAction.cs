/*
 * Purifies random enemies once per point of Soul Heat, and can be cast only while that counter is
 * above zero. CastAmount hands the strike count and amount to the enemy lightning action. Its
 * before-delay callback starts the release sound and a looping effect, and its after-lightning
 * callback stops them, pools the effect and can reset Soul Heat.
 */
using System;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SandstormAction", menuName = "Data/Battle/Battle Actions/Sothis/Sandstorm Action")]
    public class SandstormAction : BattleAction
    {
        [Header("Soul Heat")]
        [SerializeField] private SoulHeat soulHeat;
        [SerializeField] private bool resetSoulHeat;
        [Header("Purified Lightning Action")]
        [SerializeField] private RandomEnemyLightningAction randomEnemyLightningAction;
        
        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;

        public int SoulHeatCounter => soulHeat.SoulHeatCounter;
        public bool ResetSoulHeat => resetSoulHeat;
        public PurifyAction PurifyAction => purifyAction;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return SoulHeatCounter > 0;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // Declared outside the lambdas so the closing callback can stop and pool the effect
            // the opening callback created; both stay null when VFX is off.
            GameObject vfx = null;
            ParticleEmissionController particleEmissionController = null;
            // SoulHeatCounter is read when this call is made, so the strike count is fixed before
            // the 0.2 second start delay, which drops to zero without VFX.
            randomEnemyLightningAction.CastSothisSandstorm(SoulHeatCounter,  amount, source, IsVFXEnabled() ? 0.2f : 0, () =>
            {
                PlaySFXWithParameter("release");
                if (IsVFXEnabled())
                {
                    vfx = GetVFX();
                    particleEmissionController = vfx.GetComponent<ParticleEmissionController>();
                    particleEmissionController.SetActive(true);
                }
            }, () =>
            {
                SetSFXWithParameter("release", 1);
                if (IsVFXEnabled())
                {
                    particleEmissionController.SetActive(false);
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 3);
                }

                // The reset sits in the after-lightning callback, so it happens only once every
                // strike has finished.
                if (resetSoulHeat)
                {
                    soulHeat.ResetSoulHeat(false);
                }
            });
        }
    }
}
