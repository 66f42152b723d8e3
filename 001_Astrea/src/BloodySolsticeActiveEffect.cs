/*
 * Resolves the active Bloody Solstice effect as a queued action. ActivateEffect schedules a
 * coroutine after the current action and switches the game manager into its actions-queue state.
 * The coroutine passes when the soul heat counter equals the effect amount or no corrupted enemy
 * is active. Otherwise the player loses a heart: the VFX plays LoseHeart, and a longer wait covers
 * the corruption meter and lose-game VFX delays. On success the VFX is disabled and the effect is
 * removed after short waits. OnRemoveEffectEndOfBattle disables and pools any VFX it gets back,
 * with no heart check.
 */
using System.Collections;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "BloodySolsticeActiveEffect",
    menuName = "Data/Battle/Effects/Sothis/BloodySolsticeActive Effect")]
public class BloodySolsticeActiveEffect : Effect
{
    [Header("Soul Heat")]
    [SerializeField] VoidEvent OnPlayerLoseHeart;
    [SerializeField] SoulHeat soulHeat;

    [SerializeField] FloatReference delayToUpdateCorruptionMeterFloatReference;
    [SerializeField] FloatReference loseHeartLoseGameVFXDelayFloatReference;

    [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;

    public override int ActivateEffect(int effectAmount, GameObject effectOwner)
    {
        GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;

        // The check is deferred until the current action finishes. The following SetState puts the
        // manager into ActionsQueueState, which holds the coroutine.
        gameStateManager.ActionsQueueState.EnqueueAfterAction(BloodySolsticeCoroutine(effectAmount, effectOwner));

        gameStateManager.SetState(gameStateManager.ActionsQueueState, false, false);

        // The outcome is produced later by the coroutine, so activation itself returns 0.
        return 0;
    }

    IEnumerator BloodySolsticeCoroutine(int effectAmount, GameObject effectOwner)
    {
        effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true);

        // vfx stays null when no holder is found, so later VFX calls run only when one exists.
        GameObject vfx = null;
        if (IsVFXEnabled())
        {
            VFXHolder vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, this);
            if (vfxHolder != null)
            {
                vfx = vfxHolder.VFXInstance;
                // The VFX goes to the pool handler with a 4 second argument as soon as it is
                // taken. The triggers below still act on this same instance.
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 4f);
            }
        }

        // The check fails only when both parts hold. Example: counter 3, amount 5, one enemy
        // active: a heart is lost. Counter 3, amount 5, no enemy: it passes. Counter 5, amount 5:
        // it passes.
        bool soulHeatRequirementNotMatch = soulHeat.SoulHeatCounter != effectAmount && currentCorruptedAnimals.IsAnyEnemyActive();
        if (soulHeatRequirementNotMatch)
        {
            if (vfx != null)
            {
                // On failure the particles stop before the 1.5 s wait. On success they keep
                // emitting until the Disable branch below.
                vfx.GetComponent<ParticleEmissionController>().SetActive(false);
            }

            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (soulHeatRequirementNotMatch)
        {
            PlayEffectActivationSFX();
        }

        if (vfx != null)
        {
            string animatorTrigger = "";

            if (soulHeatRequirementNotMatch)
            {
                OnPlayerLoseHeart.Raise();
                animatorTrigger = "LoseHeart";
            }
            else
            {
                vfx.GetComponent<ParticleEmissionController>().SetActive(false);
                animatorTrigger = "Disable";
            }

            vfx.GetComponentInChildren<Animator>().SetTrigger(animatorTrigger);
        }
        else if (soulHeatRequirementNotMatch)
        {
            OnPlayerLoseHeart.Raise();
        }

        if (soulHeatRequirementNotMatch)
        {
            // The failing path waits the sum of both configured delays before removing the effect,
            // e.g. 1.0 + 2.0 = 3.0 s.
            yield return new WaitForSeconds(delayToUpdateCorruptionMeterFloatReference.Value + loseHeartLoseGameVFXDelayFloatReference.Value);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }

        // Both branches reach removal, only after all of their waits.
        effectOwner.GetComponent<UnitEffects>().IsEffectActiveRemoveEffect(this);
    }

    public override void OnRemoveEffectEndOfBattle(int effectAmount, GameObject effectOwner)
    {
        // End-of-battle cleanup runs without the IsVFXEnabled check and without the soul heat
        // test. It only disables and pools a VFX if a holder is returned.
        VFXHolder vfxHolder = ReferenceSingleton<VFXHandler>.Instance.GetVFXInstanceFromVFXHoldersAndRemoveItFromList(effectOwner, this);
        if (vfxHolder != null)
        {
            GameObject vfx = vfxHolder.VFXInstance;
            vfx.GetComponent<ParticleEmissionController>().SetActive(false);
            vfx.GetComponentInChildren<Animator>().SetTrigger("Disable");

            ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 4f);
        }
    }
}
