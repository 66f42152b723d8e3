/*
 * Grants one Astrium below the cap of 9, then an effect worth half the player's Astrium rounded
 * up, then activates orbToCast orbCastAmount times, and finally runs the rune-cast cancel check.
 * With VFX on, this work is queued as a coroutine that shows VFX and SFX at the target and waits
 * vfxDelay first.
 */
using System.Collections;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "GainEffectBasedOnAstriumAction", menuName = "Data/Battle/Battle Actions/Orion/GainEffectBasedOnAstrium Action")]
    public class GainEffectBasedOnAstriumAction : BattleAction
    {
        [Header("Gain Effect Based On Asrtium Action")]
        [SerializeField] private AstriumEffect astriumEffect;

        [SerializeField] private DefaultEffectAction gainAstriumAction;

        [SerializeField] private DefaultEffectAction gainEffectAction;
        public DefaultEffectAction GainEffectAction { get { return gainEffectAction; } }

        [SerializeField] private float vfxDelay = 0.5f;

        [SerializeField] private StarAbility orbToCast;
        public StarAbility OrbToCast { get { return orbToCast; } }

        [SerializeField] private int orbCastAmount = 1;
        public int OrbCastAmount { get { return orbCastAmount; } }

        /// <summary>
        /// Example: 5 Astrium gives ceil(5/2) = 3. When description is true and Astrium is below 9,
        /// one is added first to match the Astrium that DefaultCast grants before reading the
        /// amount, so 4 shows ceil(5/2) = 3 rather than 2.
        /// </summary>
        public int GetEffectAmount(bool description)
        {
            int currentAstrium = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsEffectActiveGetAmount(astriumEffect);

            bool checkIfRemovedIsNeeded = false;
            if (description && currentAstrium < 9)
            {
                checkIfRemovedIsNeeded = true;
            }

            return Mathf.CeilToInt((currentAstrium + (checkIfRemovedIsNeeded ? 1 : 0)) / 2f);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastTargetDelay(target, source));

                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                DefaultCast(target, source);
            }
        }

        private IEnumerator CastTargetDelay(GameObject target, GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(target), 3f);
            PlaySFX();

            yield return new WaitForSeconds(vfxDelay);

            DefaultCast(target, source);
        }

        private void DefaultCast(GameObject target, GameObject source)
        {
            // Reads the target's Astrium, while GetEffectAmount reads the player's; the two agree
            // when the target is the player.
            if (target.GetComponent<UnitEffects>().IsEffectActiveGetAmount(astriumEffect) < 9)
            {
                gainAstriumAction.CastTargetAmount(target, 1, source);
            }

            gainEffectAction.CastTargetAmount(target, GetEffectAmount(false), source);

            // A zero or negative orbCastAmount activates nothing.
            for (int i = 0; i < orbCastAmount; i++)
            {
                orbToCast.OnActivateStarAbility();
            }

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
    }
}
