/*
 * Shows one achievement row: name, description and icon. Initialize picks the masked, unlocked or
 * locked look. Refresh calls on language change go through
 * InitializeNameAndDescriptionWithHiddenCheck, which re-localizes the text without touching the
 * icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class AchievementInstance : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameTMP;
        [SerializeField] private TextMeshProUGUI descriptionTMP;

        [SerializeField] private Image icon;

        [SerializeField] private Sprite lockSprite;

        [SerializeField] private RectTransform panel;

        AchievementData achievementData;

        public void Initialize(AchievementData achievementData)
        {
            this.achievementData = achievementData;

            // Hidden achievements show six localized question marks for both texts and the lock
            // icon, and skip the layout rebuild.
            if (achievementData.IsHidden())
            {
                nameTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
                descriptionTMP.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes();
                icon.sprite = lockSprite;
                return;
            }

            // Visible but locked achievements show their real name and description next to the
            // lock icon.
            if (achievementData.IsUnlocked())
                icon.sprite = achievementData.AchievementSprite;
            else
                icon.sprite = lockSprite;

            InitializeNameAndDescription();
        }

        /// <summary>
        /// Used when the language changes. Hidden rows keep their question marks and the icon stays
        /// as set by Initialize. Needs Initialize to have run first, since achievementData is set
        /// there.
        /// </summary>
        public void InitializeNameAndDescriptionWithHiddenCheck()
        {
            if (achievementData.IsHidden())
                return;

            InitializeNameAndDescription();
        }

        void InitializeNameAndDescription()
        {
            nameTMP.text = achievementData.GetName();
            descriptionTMP.text = achievementData.GetDescription();

            // Rebuilds the panel at once so its size fits the new text lengths in the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(panel);
        }
    }
}
