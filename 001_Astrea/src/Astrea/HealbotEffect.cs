/*
 * On activation, queues a coroutine through a dedicated enqueue method of the actions queue, then
 * switches the game state to that queue. After a 0.3-second wait, the coroutine plays the
 * activation sound and spawns the first VFX at the owner. It then marks the effect active,
 * purifies the player by the amount with the HEALBOT modifier, and shows the second VFX at the
 * player. The description joins the end-of-turn phrase, the referenced action's description, this
 * effect's own text and the appended decrease sentence.
 */
using Astrea.BattleActions;
using UnityEngine;
namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "HealbotEffect", menuName = "Data/Battle/Effects/Hevelius/Healbot Effect")]
    public class HealbotEffect : Effect
    {
        [Header("Description")]
        [SerializeField]
        private BattleAction battleAction;
        [SerializeField]
        private BattleActionToRandomEnemyOmenLogic battleActionToRandomEnemyOmenLogic;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedAtTheEndOfYourTurn = localizationManager.GetLocalizedAtTheEndOfYourTurn(true);
            string actionDescription = battleAction.GetActionDescription(amount);
            return localizedAtTheEndOfYourTurn + actionDescription + "\n" + GetLocalizedDescription() + AppendedDescription();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfflictionReliefHealbotForcefulStreamAction(HealbotCoroutine(effectAmount, effectOwner));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            return effectAmount;
        }

        System.Collections.IEnumerator HealbotCoroutine(int effectAmount, GameObject effectOwner)
        {
            yield return new WaitForSeconds(0.3f);
            PlayEffectActivationSFX();
            SpawnVFX(GetVFXOwnerPosition(effectOwner), 0f);

            if (IsVFXEnabled())
            {
                GameObject thirdVFXGameObject = GetThirdVFX(GetVFXOwnerPosition(effectOwner), 0f);
                // Positioning index 0 gives the third VFX's first child a local Z rotation of
                // -170; any other index gives 10.
                int posRot = effectOwner.GetComponent<CompanionInitializer>().PositioningIndex == 0 ? -170 : 10;
                thirdVFXGameObject.transform.GetFirstChild().SetLocalEulerAnglesZ(posRot);
            }

            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);

            GameObject playerGameObject = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject;
            playerGameObject.GetComponent<CorruptionStats>().Purify(effectAmount, null, CorruptionPurifyModifierEnum.HEALBOT);
            SpawnSecondVFX(GetVFXOwnerPosition(playerGameObject), 0f);

            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Passes a null action and the given amount to the random-enemy omen logic; this class
        /// itself never calls it.
        /// </summary>
        public void PurificationExceedDealRandomEnemyPurification(int purificationAmount)
        {
			battleActionToRandomEnemyOmenLogic.ActivateOmen(null, purificationAmount);
        }
    }
}
