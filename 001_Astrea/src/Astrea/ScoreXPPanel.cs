/*
 * Builds and plays the end-of-run score list. Initialize takes one pooled row per runtime score
 * item and rebuilds the layout. StartScoreXPListAnimation then fills and fades in the rows one at
 * a time, shows the total, and unlocks every achievement whose threshold the score reaches. Rows
 * are matched to ScoreXPItemDatasRuntime by index, so that list has to stay the same between the
 * two calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using FMODUnity;

namespace Astrea
{
    public class ScoreXPPanel : MonoBehaviour
    {
        [Header("Animation")]
        [SerializeField] private float delayBetweenScoreXPItemInstanceFade;
        [Header("Components and Assets")]
        [SerializeField] private GameObject scoreXPItemInstancePrefab;
        [SerializeField] private Transform scoreXPItemInstancesHolder;
        [SerializeField] private PlayerScoreXPData playerScoreXPData;
        [SerializeField] private TextMeshProUGUI scoreXPText;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private GameObject scoreXPTextHolder;
        [Header("SFX")]
        [SerializeField] private EventReference scoreAppearingSFX;
        [Header("Achievement")]
        [SerializeField] private AchievementData[] scoreAchievementDatas;

        private int runScoreXP;

        private List<GameObject> scoreXPItemInstances = new List<GameObject>();

        public void Initialize(int runScoreXP)
        {
            this.runScoreXP = runScoreXP;

            for (int i = 0; i < playerScoreXPData.ScoreXPItemDatasRuntime.Count; i++)
            {
                scoreXPItemInstances.Add(ReferenceSingleton<PoolHandler>.Instance.GetObject(scoreXPItemInstancePrefab.name, scoreXPItemInstancesHolder));
            }

            // Rebuilds the layout now, so the panel's size reflects the new rows in this frame.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }

        public void StartScoreXPListAnimation(System.Action afterScoreAnimationAction)
        {
            StartCoroutine(ScoreXPPanelItemsFadeAnimation(runScoreXP, afterScoreAnimationAction));
        }

        /// <summary>
        /// Waits one delay after each row and one after the total. With 4 rows at 0.2 s, about 1 s
        /// passes before achievements are checked.
        /// </summary>
        private IEnumerator ScoreXPPanelItemsFadeAnimation(int runScoreXP, System.Action afterScoreAnimationAction)
        {
            for (int i = 0; i < scoreXPItemInstances.Count; i++)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(scoreAppearingSFX);
                scoreXPItemInstances[i].GetComponent<ScoreXPItemInstance>().Initialize(playerScoreXPData.ScoreXPItemDatasRuntime[i]);
                yield return new WaitForSeconds(delayBetweenScoreXPItemInstanceFade);
            }

            scoreXPText.SetText(runScoreXP.ToString());
            scoreXPTextHolder.gameObject.SetActive(true);
            yield return new WaitForSeconds(delayBetweenScoreXPItemInstanceFade);

            //Achievement
            for (int i = 0; i < scoreAchievementDatas.Length; i++)
            {
                // The comparison uses >=, so a score equal to a threshold unlocks it, and every
                // qualifying achievement is unlocked, not just the highest.
                if (runScoreXP >= scoreAchievementDatas[i].AchievementVariableAmount)
                {
                    scoreAchievementDatas[i].Unlock();
                }
            }

            // Runs only after all rows, the total and the achievement checks are done.
            afterScoreAnimationAction.Invoke();
        }

        public void LevelUpButtonPressedFadeOutScoreXPPanel()
        {
            // Fades the whole panel out, but the pooled rows stay in the list.
            fadeCanvasGroup.Fade(false);
        }
    }
}
