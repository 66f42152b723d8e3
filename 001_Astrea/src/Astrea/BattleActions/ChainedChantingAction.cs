/*
 * Repeats a chanting cast on one target once for every two points of soul heat, and can clear soul
 * heat afterwards. The repeats do not run at once: they run as a coroutine queued on the game
 * state manager's action queue, with a configurable pause after each one.
 */
namespace Astrea.BattleActions
{
    using System.Collections;
    using GalreNia;
    using GalreNia.Variables;
    using UnityEngine;

    [CreateAssetMenu(fileName = "ChainedChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/ChainedChanting Action")]
    public class ChainedChantingAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField]
        private ChantingAction chantingAction;

        [SerializeField]
        protected FloatReference delayBetweenCorruptPurifyFloatReference;
        public float delayBetweenCorruptPurify => delayBetweenCorruptPurifyFloatReference.Value;

        [SerializeField]
        private SoulHeat soulHeat;

        [SerializeField]
        private bool resetSoulHeat;
        public bool ResetSoulHeat => resetSoulHeat;

        /// <summary>
        /// Castable only at soul heat 2 or more, since below that GetTimesAmount returns 0.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return GetTimesAmount() > 0;
        }

        /// <summary>
        /// Halves soul heat and rounds down, e.g. 5 gives 2 and 1 gives 0.
        /// </summary>
        public int GetTimesAmount()
        {
            return Mathf.FloorToInt(soulHeat.SoulHeatCounter / 2f);
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            // Queues the repeated cast as a coroutine and then switches to the action queue state
            // instead of casting now.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(SingleTargetCast(target, source));

            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
        }

        private IEnumerator SingleTargetCast(GameObject target, GameObject source)
        {
            yield return InvokeAlternatives.WaitOneFrame(false);

            // The count is read once, after the one-frame wait, so soul heat changed by the casts
            // inside the loop does not change how many run.
            var timesAmount = GetTimesAmount();

            for (int i = 0; i < timesAmount; i++)
            {
                chantingAction.CastTarget(target, source);

                yield return new WaitForSeconds(delayBetweenCorruptPurify);
            }

            // The reset happens only after every repeat has run.
            if (resetSoulHeat)
            {
                soulHeat.ResetSoulHeat();
            }
        }
    }
}
