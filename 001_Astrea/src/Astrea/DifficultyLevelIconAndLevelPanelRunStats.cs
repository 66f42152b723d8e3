/*
 * Shows a run's difficulty level as an icon and a number, and hides itself for levels of 0 or
 * below.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DifficultyLevelIconAndLevelPanelRunStats : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI difficultyLevelTMP;
        [SerializeField] private Sprite normalDifficultySprite;
        [SerializeField] private Sprite hiddenDifficultySprite;
        [SerializeField] private Image difficultyLevelImage;
        [SerializeField] private DifficultyLevel difficultyLevel;

        public void Populate(int level)
        {
            if (level <= 0)
            {
                gameObject.SetActive(false);
                return;
            }

            // The last index of the level data array shows "?" with the hidden sprite; with 6
            // entries, level 5 shows "?" and levels 1 to 4 show their number.
            if (level == difficultyLevel.DifficultyLevelDatas.Length - 1)
            {
                difficultyLevelTMP.text = "?";
                difficultyLevelImage.sprite = hiddenDifficultySprite;
            }
            else
            {
                difficultyLevelTMP.text = level.ToString();
                difficultyLevelImage.sprite = normalDifficultySprite;
            }

            gameObject.SetActive(true);
        }
    }
}
