/*
 * Soul Stigma batches its activations. The first activation in a batch queues one coroutine, and
 * every activation, the first included, adds one to timesAmount. After 0.1 s the coroutine
 * purifies a random active corrupted animal once per counted activation, using the first call's
 * effectAmount, then resets the count.
 */
using System.Collections;
using GalreNia.Extensions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Astrea;

[CreateAssetMenu(
    fileName = "SoulStigmaEffect",
    menuName = "Data/Battle/Effects/Sothis/SoulStigma Effect")]
public class SoulStigmaEffect : Effect
{
    [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;
    /// <summary>
    /// Runtime-only count of activations since the last coroutine run. Zero means no coroutine is
    /// queued.
    /// </summary>
    [System.NonSerialized]
    int timesAmount = 0;

    [SerializeField] Astrea.BattleActions.PurifyAction purifyAction;

    public override string GetEffectDescription(int amount, GameObject effectOwner = null)
    {
        return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedWhereXTimes(purifyAction.GetActionDescription(amount).RemoveLast(), amount == EffectsValues.NO_VALUE, "", true)) + AppendedDescription();
    }

    public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
    {
        timesAmount = 0;
    }

    public override int ActivateEffect(int effectAmount, GameObject effectOwner)
    {
        // Later activations in a batch only raise the count; their own effectAmount is not used.
        if (timesAmount == 0)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(SoulStigmaCoroutine(effectAmount, effectOwner), enqueueBefore: false);
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState, false, false);
        }
        timesAmount++;

        return effectAmount;
    }

    IEnumerator SoulStigmaCoroutine(int effectAmount, GameObject effectOwner)
    {
        yield return new WaitForSeconds(0.1f);

        // With no corrupted animal active at that moment, no purification happens and the count is
        // simply reset.
        if (currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
        {
            effectOwner.GetComponent<PlayerEffects>().IsEffectActive(this, true);

            yield return new WaitForSeconds(0.3f);

            // timesAmount is read on each pass, so activations arriving during the waits still add
            // passes.
            for (int i = 0; i < timesAmount; i++)
            {
                // The list is rechecked on each pass because it can change during the waits. A
                // skipped pass does not wait.
                if (currentCorruptedAnimals.activeCorruptedAnimals.Count > 0)
                {
                    GameObject randomCorruptedAnimal = currentCorruptedAnimals.activeCorruptedAnimals.PickRandom(true);
                    CorruptionStats corruptedAnimalCorruptionStats = randomCorruptedAnimal.GetComponent<CorruptionStats>();

                    SpawnSecondVFX(GetVFXOwnerPosition(randomCorruptedAnimal), 3f);
                    PlayEffectActivationSFX();

                    corruptedAnimalCorruptionStats.Purify(effectAmount, null, CorruptionPurifyModifierEnum.NONE);

                    // There is no wait after the last pass, so 3 passes give 2 waits of 0.3 s.
                    if (i < timesAmount - 1)
                    {
                        yield return new WaitForSeconds(0.3f);
                    }
                }
            }
        }

        // The count is reset even when nothing was purified, so the next activation queues a new
        // coroutine.
        timesAmount = 0;
    }
}
