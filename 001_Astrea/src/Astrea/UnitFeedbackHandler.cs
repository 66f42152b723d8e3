/*
 * Plays a unit's effect feedback popups and sounds one at a time through a shared action list.
 * Enqueue methods add a closure and start FeedbacksCoroutine on the CoroutineHandler singleton,
 * which runs each entry 0.6 s apart and then clears the list. AddFeedbackAndEnqueueEffectFeedback
 * only adds an entry, so it plays once another call starts a run. The coroutine field and the
 * running flag together keep at most one run active at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalreNia;
using System;
using FMODUnity;

namespace Astrea
{
    public class UnitFeedbackHandler : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] GameObject effectFeedbackPrefab;
        [SerializeField] UnitEffects unitEffects;

        [Header("SFX")]
        [SerializeField] EventReference effectsSFX;

        /// <summary>
        /// Entries added while a run is in progress are still played, because the loop reads Count
        /// on each pass.
        /// </summary>
        List<Action> feedbacksActionList = new();
        float timeBetweenFeedbacks = 0.6f;

        Coroutine spawnFeedbackCoroutine;
        public Coroutine SpawnFeedbackCoroutine => spawnFeedbackCoroutine;
        bool spawnFeedbackCoroutineRunning;

        //==========================================================================================================

        public void EnqueueEffectFeedbackAndPlay(Effect effect, int amount = 0, bool gainingEffectVFXAndSFX = false, bool playInstantSFX = false)
        {
            if (playInstantSFX == true) PlayGainEffectSFX(effect, amount, gainingEffectVFXAndSFX);
            feedbacksActionList.Add(() => SpawnEffectFeedback(effect, amount, gainingEffectVFXAndSFX, playInstantSFX));
            StartFeedbacksCoroutine();
        }

        /// <summary>
        /// Besides the popup, the queued entry blinks the sprite and actually adds the effect, so
        /// the effect is applied only when the entry plays.
        /// </summary>
        public void AddFeedbackAndEnqueueEffectFeedback(Effect effect, int amount, bool gainingEffectVFXAndSFX = true)
        {
            feedbacksActionList.Add(() =>
            {
                SpawnEffectFeedback(effect, amount, gainingEffectVFXAndSFX, false);
                GetComponent<SpriteControl>().PlayVisualEffect(VisualEffectType.Blink);
                unitEffects.AddEffect(effect, amount);
            });
        }

        public void PlayFeedbackNotEnqueuing(Effect effect)
        {
            SpawnEffectFeedback(effect, 0, false, false);
        }

        void SpawnEffectFeedback(Effect effect, int amount, bool gainingEffectVFXAndSFX, bool playInstantSFX)
        {
            if (!playInstantSFX) PlayGainEffectSFX(effect, amount, gainingEffectVFXAndSFX);
            GameObject effectFeedbackObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(effectFeedbackPrefab.name);
            effectFeedbackObject.GetComponent<OmenEffectFeedback>().PlayEffectFeedback(effect, amount, transform.position);
        }

        /// <summary>
        /// An effect's own sound is used only when it is enabled and the effect's VFX is enabled.
        /// Otherwise the generic effects sound plays, and DisableGainEffectSFX silences both.
        /// </summary>
        void PlayGainEffectSFX(Effect effect, int amount, bool gainingEffectVFXAndSFX)
        {
            if (!gainingEffectVFXAndSFX) return;
            if (effect.DisableGainEffectSFX) return;

            if (effect.EnableGainEffectSFX && effect.IsVFXEnabled())
            {
                effect.PlayGainEffectSFX();
            }
            else
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(effectsSFX);
            }
        }

        public void EnqueueRemoveEffectFeedbackAndPlay(Effect effect, int amount)
        {
            feedbacksActionList.Add(() => SpawnRemoveEffectFeedback(effect, amount));
            StartFeedbacksCoroutine();
        }

        void SpawnRemoveEffectFeedback(Effect effect, int amount)
        {
            GameObject effectFeedbackObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(effectFeedbackPrefab.name);
            effectFeedbackObject.GetComponent<OmenEffectFeedback>().PlayRemoveEffectFeedback(effect, transform.position);
        }

        public void EnqueueIncreaseDecreaseEffectFeedbackAndPlay(Effect effect, int amount, bool gainingEffectVFXAndSFX)
        {
            // Only increases play a sound, and they play it at enqueue time rather than when the
            // popup appears.
            if(amount > 0) PlayGainEffectSFX(effect, amount, gainingEffectVFXAndSFX);
            feedbacksActionList.Add(() => SpawnIncreaseDecreaseEffectFeedback(effect, amount, gainingEffectVFXAndSFX));
            StartFeedbacksCoroutine();
        }

        void SpawnIncreaseDecreaseEffectFeedback(Effect effect, int amount, bool gainingEffectVFXAndSFX)
        {
           ReferenceSingleton<PoolHandler>.Instance.GetObject(effectFeedbackPrefab.name).GetComponent<OmenEffectFeedback>().PlayIncreaseDecreaseEffectFeedback(effect, transform.position, amount);
        }

        public void EnqueueOmenFeedbackAndPlay(Action feedbackAction)
        {
            feedbacksActionList.Add(feedbackAction);
            StartFeedbacksCoroutine();
        }

        /// <summary>
        /// For example, three queued entries give 0.6 × 3 + 0.1 = 1.9 s. The six-frame wait at the
        /// start of a run is not included.
        /// </summary>
        public float GetTotalTimeEffectFeedbacksAnimation()
        {
            if (feedbacksActionList.Count == 0) return 0f;
            return timeBetweenFeedbacks * feedbacksActionList.Count + 0.1f;
        }

        public IEnumerator FeedbacksCoroutine()
        {
            spawnFeedbackCoroutineRunning = true;
            // Waits six frames before the first entry so that other same-frame enqueues land in
            // this run.
            yield return InvokeAlternatives.WaitForFrames(6);
            for (int i = 0; i < feedbacksActionList.Count; i++)
            {
                feedbacksActionList[i]();
                yield return new WaitForSeconds(timeBetweenFeedbacks);
            }

            // Clearing happens only after the whole loop, so a run started again before the flags
            // reset could not replay entries.
            feedbacksActionList.Clear();
            spawnFeedbackCoroutine = null;
            spawnFeedbackCoroutineRunning = false;
        }

        void StartFeedbacksCoroutine()
        {
            if (spawnFeedbackCoroutine == null && spawnFeedbackCoroutineRunning == false)
            {
                spawnFeedbackCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.Run(FeedbacksCoroutine());
            }
        }

        public void StartFeedbacksCoroutineIfAnyFeedbackOnQueue()
        {
            if(spawnFeedbackCoroutine == null && spawnFeedbackCoroutineRunning == false && feedbacksActionList.Count > 0)
            {
                Debug.Log("!!!!!!!!!! INITIALIZE BATTLE STATE FAILED TO RUN ENEMY STARTING EFFECTS COROUTINE !!!!!!!!!!");
                spawnFeedbackCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.Run(FeedbacksCoroutine());
            }
        }

        public void EnqueueStartFeedbacksCoroutineActionsQueueState()
        {
            // The running flag is set before the run is queued, so no other run starts while it
            // waits. In this path spawnFeedbackCoroutine stays null.
            if (spawnFeedbackCoroutine != null || spawnFeedbackCoroutineRunning) return;
            spawnFeedbackCoroutineRunning = true;
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(FeedbacksCoroutine());
        }

        public void ClearFeedbacksActionList()
        {
            feedbacksActionList.Clear();
        }
    }
}
