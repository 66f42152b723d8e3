/*
 * Purifies a corrupted animal either with the infinity value, when its corruption is infinite, or
 * by a configured percentage of its current corruption. When VFX are enabled, the purification
 * waits behind a sound, a delay, a visual effect and a second delay inside a coroutine queued on
 * the action queue. Otherwise it runs immediately. Both paths end in PurifyCorruptedAnimal, which
 * also runs the auto-cast cancel check.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AnchorJudgementAction", menuName = "Data/Battle/Battle Actions/Cellarius/AnchorJudgement Action")]
    public class AnchorJudgementAction : BattleAction
    {
        [Header("Anchor Judgement")]
        [SerializeField] private PurifyAction purifyAction;
        /// <summary>
        /// Read as a percentage: the result is divided by 100, so a value of 50 purifies half of
        /// the current corruption.
        /// </summary>
        [SerializeField] private int corruptionPercentToPurify;
        [SerializeField] private float anchorJudgementVFXDelay;
        [SerializeField] private float sfxDelay;

        public PurifyAction PurifyAction { get { return purifyAction; } }
        public int CorruptionPercentToPurify { get { return corruptionPercentToPurify; } }

        public override void CastTarget(GameObject corruptedAnimal, GameObject source)
        {
            if (IsVFXEnabled())
            {
                GameStateManager.Instance.ActionsQueueState.EnqueueAction(AnchorJudgementVFX(corruptedAnimal, source));
                GameStateManager.Instance.SetActionsQueueState();

                return;
            }

            PurifyCorruptedAnimal(corruptedAnimal, source);
        }
        private System.Collections.IEnumerator AnchorJudgementVFX(GameObject corruptedAnimal, GameObject source)
        {
            PlaySFX();

            yield return new WaitForSeconds(sfxDelay);

            SpawnVFX(GetVFXOwnerPosition(corruptedAnimal), 5);

            yield return new WaitForSeconds(anchorJudgementVFXDelay);

            PurifyCorruptedAnimal(corruptedAnimal, source);
        }

        private void PurifyCorruptedAnimal(GameObject corruptedAnimal, GameObject source)
        {
            CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats = corruptedAnimal.GetComponent<CorruptedAnimalCorruptionStats>();

            // Infinite corruption takes its own route. The normal purify coroutine is queued and
            // the action queue state is entered before Purify is called with the infinity value
            // and the ANCHORJUDGEMENTINFINITY modifier. Then the player's Minimize effect, if
            // active, is decreased.
            if (corruptedAnimalCorruptionStats.InfinityCorruption
               )
            {
                GameStateManager gameStateManager = GameStateManager.Instance;
                gameStateManager.ActionsQueueState.EnqueueNormalPurifyCorruptCoroutineAction();
                gameStateManager.SetState(gameStateManager.ActionsQueueState, false);

                corruptedAnimalCorruptionStats.Purify(EffectsValues.INFINITY_PURIFY, source, CorruptionPurifyModifierEnum.ANCHORJUDGEMENTINFINITY, false);
                BattleHandler.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsMinimizeEffectActiveAndDecreaseEffect();
            }
            else
            {
                // Dividing by 100f keeps the fraction and the int cast then truncates it.
                // Corruption 37 at 50 percent gives 18.5, which purifies 18.
                float purificationValue = (corruptedAnimalCorruptionStats.CurrentCorruption * corruptionPercentToPurify) / 100f;
                purifyAction.CastTargetAmount(corruptedAnimal, (int)purificationValue, source);
            }

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
    }
}
