/*
 * Picks the player character's hero icon and its glow for one of three states: default, heart
 * reached or defeated. Start draws the icon from the run data. The two event handlers redraw it
 * with one state forced true, so the panel can switch before the run data records that state.
 * Defeated wins over heart reached whenever both are true, and only the defeated state turns on
 * the textured shader copy of the icon.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.UI;


namespace Astrea
{
    public class CharacterIconPanel : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField] private Image characterIcon = default;
        [SerializeField] private Image characterIconGlow = default;
        [SerializeField] private Image characterIconTexturedShader = default;
        /// <summary>
        /// Applies only when characterSelectionScreen is set, and scales the glow size taken from
        /// the character data. For example, a glow size of 100 becomes 183 on the selection screen.
        /// </summary>
        [SerializeField][ShowIf("characterSelectionScreen")] private float characterIconGlowSizeMultiplier = 1.83f;
        [SerializeField] private bool characterSelectionScreen = default;

        #endregion Serialized Fields

        #region Methods

        private void Start()
        {
            UpdateCharacterIcon(false, false);
        }

        /// <summary>
        /// Each force flag is ORed with the stored state. Passing false leaves the result to the
        /// run data alone, so a force flag can only turn a state on, never off.
        /// </summary>
        public void UpdateCharacterIcon(bool forceAstreaHeartReached, bool forceAstreaDefeated)
        {
            Character playerCharacter = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;

            // A "ClanIcon" is the Official name for the hero icons of the UI
            if (playerCharacter.ClanIconSprite)
            {
                bool astreaHeartReached = forceAstreaHeartReached || ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterProgression.AstreaHeartReached;
                bool astreaDefeated = forceAstreaDefeated || ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.HeroAchievementData.IsUnlocked();

                Sprite newCharacterIcon = null;

                // Hidden at the start of every redraw, and only the defeated branch turns it back
                // on, so it does not linger after a state change.
                characterIconTexturedShader.gameObject.SetActive(false);

                // Glow position and size are shared by both highlighted states; the branches below
                // only choose the sprites and the alpha.
                if (astreaDefeated || astreaHeartReached)
                {
                    characterIconGlow.gameObject.SetActive(true);
                    characterIconGlow.rectTransform.anchoredPosition = characterSelectionScreen ? playerCharacter.ClanIconGlowSpritePositionCharSelectScreen : playerCharacter.ClanIconGlowSpritePosition;
                    characterIconGlow.rectTransform.sizeDelta = Vector2.one * playerCharacter.ClanIconGlowSpriteSize;

                    if (characterSelectionScreen)
                    {
                        characterIconGlow.rectTransform.sizeDelta *= characterIconGlowSizeMultiplier;
                    }
                }

                if (astreaDefeated)
                {
                    newCharacterIcon = playerCharacter.ClanIconAstreaDefeatedSprite;
                    characterIconGlow.sprite = playerCharacter.ClanIconAstreaDefeatedGlowSprite;
                    characterIconGlow.SetAlpha(0.8f);

                    characterIconTexturedShader.gameObject.SetActive(true);
                    characterIconTexturedShader.sprite = playerCharacter.ClanIconAstreaDefeatedSprite;
                }
                else if (astreaHeartReached)
                {
                    newCharacterIcon = playerCharacter.ClanIconAstreaHeartReachedSprite;
                    characterIconGlow.sprite = playerCharacter.ClanIconAstreaHeartReachedGlowSprite;
                    characterIconGlow.SetAlpha(1);
                }
                else
                {
                    // Neither state applies: the glow is switched off, since an earlier call may
                    // have enabled it.
                    characterIconGlow.gameObject.SetActive(false);
                    newCharacterIcon = playerCharacter.ClanIconSprite;
                }

                characterIcon.sprite = newCharacterIcon;
            }
        }


        public void OnUpdateCharacterIconAstreaHeartReached()
        {
            UpdateCharacterIcon(true, false);
        }

        public void OnUpdateCharacterIconAstreaDefeated()
        {
            UpdateCharacterIcon(false, true);
        }

        #endregion Methods
    }
}
