/*
 * When the player corrupts an enemy that survives, the enemy plays its attack animation and then a
 * corrupted lightning strike is cast from the player onto it. ActivateOmen only queues a coroutine
 * ahead of the main action. The coroutine waits for corruption to update, checks defeat and the
 * collapsed flag, then runs the animation and the cast in turn. The description puts the
 * corrupt-enemy chant before the raw text, with the action's description lowercased as its
 * argument.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Astrea.BattleActions;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DisruptiveKnuckles OmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/DisruptiveKnucklesOmenData")]
    public class DisruptiveKnucklesOmenData : OnPlayerCorruptEnemyOmenData
    {
        public override void ActivateOmen(GameObject target = null)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueBeforeMainActionAction(EnemyAnimationCoroutine(target));
        }

        IEnumerator EnemyAnimationCoroutine(GameObject target)
        {
            // One frame past the battle handler's corruption-update wait, so the defeat check
            // below reads the stats after this corruption.
            yield return InvokeAlternatives.WaitForFrames(ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1);

            if (!target.GetComponent<CorruptedAnimalCorruptionStats>().IsDefeated())
            {
                // Enemies whose animation data sets CollapsedAstrea get neither the animation nor
                // the strike.
                if (target.GetComponent<CorruptedAnimalSpriteControl>().CorruptedAnimalData.AnimationData.CollapsedAstrea)
                    yield break;

                yield return new WaitForSeconds(0.7f);

                CorruptedAnimalSpriteControl corruptedAnimalSpriteControl = target.GetComponent<CorruptedAnimalSpriteControl>();

                yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(corruptedAnimalSpriteControl.PlayAttackAnimation(AnimationType.Attack));

                // The as-cast relies on the configured BattleAction being a
                // CorruptedLightningAction.
                CorruptedLightningAction corruptedLightningAction = BattleAction as CorruptedLightningAction;

                // The player is the caster and ActionValue the strength, and the action's modified
                // corrupt-purify amount is passed through; it is yielded after the animation so
                // the strike follows it.
                yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(corruptedLightningAction.SingleTargetCast(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, ActionValue, corruptedLightningAction.CorruptPurifyAmountWithModifier, target));
            }
        }

        public override string OmenConvertedDescription()
        {
            return GetOnCorruptEnemyDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + Smart.Format(GetOmenRawLocalizedDescription(), StringExtensions.LowercaseFirst(BattleAction.GetActionDescription(ActionValue)));
        }
    }
}
