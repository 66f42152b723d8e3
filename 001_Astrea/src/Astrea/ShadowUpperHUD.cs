/*
 * Tints and fades the shadow behind the upper HUD according to whether the map is shown. Map
 * events set the map color and show the shadow, and leaving the map sets the node color. While a
 * dice, companion or omen reward panel is open, the shadow is hidden away from the map, and it is
 * shown again when that panel ends.
 */
using DG.Tweening;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.UI;


namespace Astrea
{
    public class ShadowUpperHUD : ShadowUpper
    {
        #region Serialized Fields

        [Header("Components")]
        [SerializeField] private Image shadowImage = default;

        [Header("Colors")]
        [SerializeField] private ColorReference shadowUpperHUDNodeColor = default;
        [SerializeField] private ColorReference shadowUpperHUDMapColor = default;
        [SerializeField] private FloatReference shadowUpperHUDTransitionDuration = default;

        #endregion Serialized Fields

        #region Fields

        /// <summary>
        /// canShowOnlyOnMap is set while a reward panel is open. isOnMap mirrors the last map event
        /// and decides whether opening a reward panel hides the shadow at once.
        /// </summary>
        private bool canShowOnlyOnMap = false;
        private bool isOnMap = false;

        #endregion Fields

        #region Methods

        #region UI Methods

        public void SetNodeShadowColor()
        {
            shadowImage.DOColor(shadowUpperHUDNodeColor.Value, shadowUpperHUDTransitionDuration.Value);
        }

        public void SetMapShadowColor()
        {
            shadowImage.DOColor(shadowUpperHUDMapColor.Value, shadowUpperHUDTransitionDuration.Value);
        }

        public void Show()
        {
            fadeCanvasGroup.Fade(true);
        }

        public void Hide()
        {
            fadeCanvasGroup.Fade(false);
        }

        #endregion UI Methods

        #region Events

        public override void OnToggleMap(bool value)
        {
            isOnMap = value;

            if (value) // Is on map
            {
                SetMapShadowColor();
                Show();
            }
            else // Is not on map
            {
                SetNodeShadowColor();

                if (canShowOnlyOnMap) // If game is playing mapBattleEvent tutorial, then players can only see upper hud on map
                {
                    Hide();
                }
            }
        }

        public override void OnGoToMap()
        {
            isOnMap = true;
            SetMapShadowColor();
            Show();
        }

        /// <summary>
        /// Opening a reward panel while on the map leaves the shadow visible; leaving the map later
        /// hides it through OnToggleMap.
        /// </summary>
        public void OnInitializedDiceRewardPanel()
        {
            canShowOnlyOnMap = true;

            if (!isOnMap)
            {
                Hide();
            }
        }

        public void OnEndedDiceRewardPanel()
        {
            canShowOnlyOnMap = false;
            Show();
        }

        public void OnInitializedCompanionRewardPanel()
        {
            canShowOnlyOnMap = true;

            if (!isOnMap)
            {
                Hide();
            }
        }

        public void OnEndedCompanionRewardPanel()
        {
            canShowOnlyOnMap = false;
            Show();
        }

        public void OnInitializedOmenRewardPanel()
        {
            canShowOnlyOnMap = true;

            if (!isOnMap)
            {
                Hide();
            }
        }

        public void OnEndedOmenRewardPanel()
        {
            canShowOnlyOnMap = false;
            Show();
        }

        #endregion Events

        #endregion Methods
    }
}
