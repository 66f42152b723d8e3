/*
 * Persistent singleton that covers scene changes with a fade. FadeTransitionLoadSceneAsync stops
 * any running load coroutine and fades in. When the fade-in finishes, a coroutine loads the scene
 * by name through Addressables and waits until it is done. It then resets timeScale to 1, waits
 * delayToFadeOut seconds and fades out, and clears the game state's loading flag once the fade-out
 * completes.
 */
using AG.Client.Runtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Astrea
{
    public class TransitionCanvas : MonoBehaviour
    {
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private float delayToFadeOut = 0.6f;
        [SerializeField] private Transform transitionBackground;

        /// <summary>
        /// Built once in Awake, so later changes to delayToFadeOut do not affect it.
        /// </summary>
        private WaitForSeconds waitToFadeOut;
        private Coroutine coroutineLoadScene;
        public Coroutine CoroutineLoadScene => coroutineLoadScene;

        public static TransitionCanvas Instance;

        private void Awake()
        {
            if (!Instance)
            {
                Instance = this;
                DontDestroyOnLoad(this.gameObject);
            }
            else
            {
                Destroy(this.gameObject);
            }

            waitToFadeOut = new WaitForSeconds(delayToFadeOut);
        }

        private IEnumerator Start()
        {
            yield return null;

            UpdateSafeFrameSize();
        }

        public void FadeTransitionLoadSceneAsync(int sceneIndex)
        {
            // Only the load coroutine is stopped here. A fade callback already queued still starts
            // its own load.
            if (coroutineLoadScene != null)
            {
                StopCoroutine(coroutineLoadScene);
            }

            fadeCanvasGroup.Fade(true, () =>
            {
                coroutineLoadScene = StartCoroutine(StartLoadSceneRoutine(sceneIndex));
            });
        }

        private IEnumerator StartLoadSceneRoutine(int sceneIndex)
        {
            UpdateSafeFrameSize();

            AsyncOperationHandle<UnityEngine.ResourceManagement.ResourceProviders.SceneInstance> asyncLoad = Addressables.LoadSceneAsync(GameScenesUtils.GetSceneNameFromSceneIndex(sceneIndex));

            while (!asyncLoad.IsDone)
            {
                yield return null;
            }

            // WaitForSeconds uses scaled time, so with timeScale at 0 the wait below would never
            // finish.
            Time.timeScale = 1;

            yield return waitToFadeOut;

            fadeCanvasGroup.Fade(false, () =>
            {
                if (ReferenceSingleton<GameStateManager>.Instance)
                {
                    ReferenceSingleton<GameStateManager>.Instance.SetLoading(false);
                }
            });

            // Cleared as soon as the fade-out starts, not when it completes.
            coroutineLoadScene = null;
        }

        public void UpdateSafeFrameSize()
        {
        }
    }
}
