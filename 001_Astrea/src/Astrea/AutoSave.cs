/*
 * Shows a persistent save indicator across scenes for at least 1.5 s of real time, and longer if
 * the save has not yet reported that it finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class AutoSave : MonoBehaviour
    {
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        public static AutoSave Instance;

        private bool canStopSave;

        private void Awake()
        {
            // Only the first instance is kept and persisted; later copies destroy themselves.
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }


        public void OnStartSave()
        {
            fadeCanvasGroup.Fade(true);
            canStopSave = false;
            // Stops any pending hide from an earlier save, so overlapping saves restart the
            // minimum display time.
            StopAllCoroutines();
            StartCoroutine(DisableAfterSeconds(1.5f));
        }

        private IEnumerator DisableAfterSeconds(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            // If OnStopSave comes at 0.4 s, the indicator hides at 1.5 s; if it comes at 3 s, the
            // indicator hides right after that.
            yield return new WaitUntil(() => canStopSave);
            fadeCanvasGroup.Fade(false);
        }

        public void OnStopSave()
        {
            canStopSave = true;
        }
    }
}
