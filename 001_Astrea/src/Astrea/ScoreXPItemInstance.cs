/*
 * Fills one row of the score breakdown with its localized name and total value, then fades the row
 * in.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using static A_MessagesConstants;
using BayatGames.SaveGamePro;
using DG.Tweening;
using FMODUnity;

namespace Astrea
{
    public class ScoreXPItemInstance : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private TextMeshProUGUI scoreXPItemNameText;
        [SerializeField] private TextMeshProUGUI scoreXPItemValueText;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        public void Initialize(ScoreXPItemDataRuntime scoreXPItemDataRuntime)
        {
            // The amount is passed to the name lookup as well as to the value.
            scoreXPItemNameText.SetText(scoreXPItemDataRuntime.scoreXPItemData.GetScoreXPItemLocalizedName(scoreXPItemDataRuntime.scoreXPItemAmount));
            // Shows the row total: 3 items worth 50 each display 150.
            scoreXPItemValueText.SetText((scoreXPItemDataRuntime.scoreXPItemAmount * scoreXPItemDataRuntime.scoreXPItemData.GetScoreXPItemValue()).ToString());
            fadeCanvasGroup.Fade(true);
        }
    }
}
