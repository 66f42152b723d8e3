/*
 * When activated, this effect queues a sentinel-spawning coroutine in the actions queue and
 * switches the game state to that queue. If exactly three corrupted animals are already active, it
 * does nothing. The coroutine plays the effect's feedback on its owner, raises the spawn event,
 * waits one second and then casts the anomaly-creation action.
 */
using Astrea.BattleActions;
using GalreNia.Events;
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FabricateSentinelsEffect", menuName = "Data/Battle/Effects/Enemy/FabricateSentinels Effect")]
    public class FabricateSentinelsEffect : Effect
    {
        [Header("Spawn Minion Action")]
        [SerializeField] private CreateAnomalyAction createAnomalyAction;
        [SerializeField] private VoidEvent OnSpawnSentinels;

        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string description = Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheEndOfEnemiesTurn(false));
            return description + AppendedDescription();
        }
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            if(currentCorruptedAnimals.activeCorruptedAnimals.Count == 3)
            {
                return amount;
            }

            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // The coroutine runs only once the actions queue state is entered, and the SetState
            // call on the next line does that.
            gameStateManager.ActionsQueueState.EnqueueAfterAction(CallBotsCoroutine(effectOwner));
            gameStateManager.SetState(gameStateManager.ActionsQueueState, false);

            return amount;
        }
        private IEnumerator CallBotsCoroutine(GameObject effectOwner)
        {
            //feedback indicative
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            // The true argument asks UnitEffects to play this effect's feedback on the owner
            // before the event is raised.
            unitEffects.IsEffectActive(this, true);

            OnSpawnSentinels.Raise();

            // This one-second gap separates the spawn event from the anomaly creation.
            yield return new WaitForSeconds(1f);

            //queue action
            createAnomalyAction.Cast(null);
        }
    }
}
