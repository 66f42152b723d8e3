/*
 * Activation queues a coroutine and switches the game state to the actions queue so the coroutine
 * runs. After 0.2 seconds the coroutine removes this frenzy effect from the owner and adds the
 * frenzy-active effect with no value. It then waits 0.6 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "FrenzyEffect", menuName = "Data/Battle/Effects/Cellarius/Frenzy Effect")]
    public class FrenzyEffect : Effect
    {
        [SerializeField] private PlayerEffectsList playerEffectsList;
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            // The owner's UnitEffects is fetched at activation time and captured by the coroutine
            // for later use.
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(FrenzyCoroutine(unitEffects));
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            return amount;
        }

        private IEnumerator FrenzyCoroutine(UnitEffects unitEffects)
        {
            yield return new WaitForSeconds(0.2f);
            unitEffects.IsEffectActiveRemoveEffect(this);
            unitEffects.AddEffect(playerEffectsList.FrenzyActiveEffect, EffectsValues.NO_VALUE);
            yield return new WaitForSeconds(0.6f);
        }
    }
}
