/*
 * Drives the sentinels tab of the compendium. Initialize subscribes to language changes and builds
 * one pooled SentinelItem per companion in sentinelsList, sorted by orderList, then selects and
 * previews the first one. The tab methods show or hide the canvas and refresh it after a language
 * change. Hovering an item shows its preview only after mouseOverDelay seconds. Leaving an item
 * restores the last selected sentinel after 0.125 seconds unless another hover has started. State
 * shared by these paths: the selected sentinelItem, the hover flag, the back-button flag and the
 * two coroutine handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalreNia.Events;
using GalreNia.Variables;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea 
{   
    /// <summary>
    /// Class for controlling the sentinels canvas.
    /// </summary>
    public class SentinelsCanvas : MonoBehaviour
    {
        #region Inspector fields
        [Header("Components")]
        [SerializeField] private Canvas sentinelCanvasCanvas;
        [SerializeField] private TextMeshProUGUI tmpTitle;
        [SerializeField] private CharactersList orderList;
        [SerializeField] private CompendiumSentinelsPreviewCanvas previewCanvas;
        [SerializeField] private CompanionsList sentinelsList;
        [SerializeField] private CompanionsListsList companionsListsList;
        [SerializeField] private Transform content;
        [SerializeField] private SentinelItem prefabSentinelItem;
        [SerializeField] private FadeCanvasGroup switchBetweenDiceCompanionFadeCanvasGroup;

        [Header("Tooltip")]
        [SerializeField] private ButtonDescriptionData lockedButtonDescriptionData;
        [SerializeField] private ButtonDescriptionData undiscoveredButtonDescriptionData;

        [Header("Scrollbar")]
        [SerializeField] private Scrollbar scrollbar;

        [Header("MouseOver Preview")]
        [SerializeField] private FloatReference mouseOverDelay;

        [Header("Listener")]
        [SerializeField] private GameObject canvasSentinelsListener;

        [Header("Joystick")]
        [SerializeField] private JoystickKeyboardGlyph[] joystickKeyboardGlyphArrows;
        #endregion

        #region Privated fields
        /// <summary>
        /// The currently selected item. PopulateSentinels sets it to the first child of content.
        /// </summary>
        private SentinelItem sentinelItem;
        private CompanionData[] orderSentinels;
        /// <summary>
        /// Number of items created by PopulateSentinels. It is the denominator in the title count.
        /// </summary>
        private int count = 0;
        private Coroutine coroutineMouseOver;
        private Coroutine coroutineMouseExit;
        private SentinelItem[] currentSentinelItems;
        /// <summary>
        /// Set by the language event and cleared by SentinelsTabPressed, which then refreshes the
        /// canvas.
        /// </summary>
        private bool languageChanged = false;
        /// <summary>
        /// Read by the exit routine to decide whether to fall back to the last selected sentinel.
        /// </summary>
        private bool isHoveringSentinelItem = false;
        /// <summary>
        /// While true, hover and exit handlers do nothing. SentinelsTabPressed clears it.
        /// </summary>
        private bool backButtonClicked = false;
        #endregion

        #region Methods
        #region LifeCycle
        public void Initialize()
        {
            // Only records the change here; the canvas is refreshed the next time
            // SentinelsTabPressed runs.
            ReferenceSingleton<LocalizationManager>.Instance.OnLanguageChanged += () => languageChanged = true;
            PopulateSentinels();
            // The listener starts disabled. OnCompendiumButtonPressed turns it on.
            canvasSentinelsListener.gameObject.SetActive(false);

            // Setting alpha directly hides the switch hint at once for joystick users, without a
            // fade.
            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                switchBetweenDiceCompanionFadeCanvasGroup.CanvasGroup.alpha = 0;
        }
        
        public void SentinelsTabPressed()
        {
            sentinelCanvasCanvas.enabled = true;
            backButtonClicked = false;
            
            // Re-clicks the selected item so its selected state is shown again when the tab opens.
            if(sentinelItem)
                sentinelItem.OnClick();
            
            if(languageChanged)
            {
                languageChanged = false;
                UpdateCanvas();
            }

            // Deferred one frame. A fade duration of 0 makes the hint switch instantly: it is
            // hidden for a joystick, but only if it is active, and shown for a mouse.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                scrollbar.size = 0;
                if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                {
                    if(switchBetweenDiceCompanionFadeCanvasGroup.gameObject.activeSelf)
                        switchBetweenDiceCompanionFadeCanvasGroup.Fade(false, null, 0);
                }
                else
                {
                    switchBetweenDiceCompanionFadeCanvasGroup.Fade(true, null, 0);
                }
            });
        }
        
        public void OtherTabPressed()
        {
            // Hiding the canvas also hides the companion preview.
            sentinelCanvasCanvas.enabled = false;
            previewCanvas.OnHideCompanionPreview();
        }
        #endregion

        #region Updates
        private void UpdateCanvas()
        {
            SetCompanionDiscoveredCountText();

            // Re-shows the selected item's preview so it picks up the new language.
            if(sentinelItem)
                previewCanvas.OnMouseOverToShowSentinelPreview(sentinelItem.RuntimeCompanionReward, sentinelItem.CompendiumItemState);

            ReloadAllSentinels();
        }

        private void SetCompanionDiscoveredCountText()
        {
            // Produces text such as "Sentinels (3/10)": 3 is the discovered amount from
            // companionsListsList and 10 is count.
            tmpTitle.text = $"{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Sentinels")} ({companionsListsList.GetSentinelDiscoveredAmount()}/{count})";
        }

        private void ReloadAllSentinels()
        {
            // Null until PopulateSentinels has run once.
            if(currentSentinelItems == null) return;

            for(int i = 0; i < currentSentinelItems.Length; i++)
                currentSentinelItems[i].Reload();
        }

        private void PopulateSentinels()
        {
            // Existing children go back to the pool first, so a rebuild from
            // OnSentinelModificationModLoaded does not add duplicates.
            List<Transform> children = content.GetChildren();
            for(int i = 0; i < children.Count; i++)
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(children[i].gameObject);

            // OrderBy is stable. A companion whose Character is missing from charactersList gets
            // index -1 and sorts before all listed ones, and such companions keep their original
            // order.
            orderSentinels = sentinelsList.Companions.OrderBy(a => Array.IndexOf(orderList.charactersList, a.Character)).ToArray();
            currentSentinelItems = new SentinelItem[orderSentinels.Length];
            count = 0;

            for(int i = 0; i < orderSentinels.Length; i++)
            {
                CompanionData companionData = orderSentinels[i];

                // Items come from the pool by prefab name and are parented under content.
                SentinelItem sentinelItem = ReferenceSingleton<PoolHandler>.Instance.GetObject(prefabSentinelItem.name, content).GetComponent<SentinelItem>();
                currentSentinelItems[i] = sentinelItem;
                count++;

                // Every item is set with zero values, false flags and no starting effects.
                sentinelItem.SetSentinel(companionData, 0, false, new List<StartingEffect>(), 0, 0, false);
            }

            // The first child of content becomes the selection, so content must have at least one
            // child here.
            sentinelItem = content.GetChild(0).GetComponent<SentinelItem>();

            scrollbar.value = 1;

            // The item's tooltip and action-panel flags are saved, then overridden while it is
            // hovered and clicked in code. After 30 frames they are restored to their saved
            // values.
            bool disableButtonDescriptionData = sentinelItem.DisableButtonDescriptionData;
            bool enableActionDescriptionPanel = sentinelItem.EnableActionDescriptionPanel;

            sentinelItem.SetDisableButtonDescriptionData(true);
            sentinelItem.SetEnableActionDescriptionPanel(false);
            sentinelItem.OnMouseOver();
            sentinelItem.OnClick();

            InvokeAlternatives.InvokeAfterMultipleFrames(this,30, () =>
            {
                sentinelItem.SetDisableButtonDescriptionData(disableButtonDescriptionData);
                sentinelItem.SetEnableActionDescriptionPanel(enableActionDescriptionPanel);
            });
            
            SetCompanionDiscoveredCountText();
            
            // The preview starts on the first item.
            previewCanvas.OnShowCompanionPreview(sentinelItem.RuntimeCompanionReward, sentinelItem.CompendiumItemState);
        }
        #endregion

        #region Mouse Updates
        public void OnSelectSentinelItem(SentinelItem sentinelItem)
        {
            // Reselecting the same item does nothing. Otherwise the previous item's click state is
            // reset; on the first selection it may be null.
            if(sentinelItem != this.sentinelItem)
            {
                this.sentinelItem?.ResetClick();
                this.sentinelItem = sentinelItem;

                previewCanvas.OnShowCompanionPreview(sentinelItem.RuntimeCompanionReward, sentinelItem.CompendiumItemState);
            }
        }
        
        public void OnMouseOverSentinelItem(SentinelItem sentinelItem)
        {
            if(backButtonClicked) return;

            // Both pending coroutines are stopped, so only one hover or exit timer runs at a time.
            if(coroutineMouseOver != null) { StopCoroutine(coroutineMouseOver); coroutineMouseOver = null; }
            if(coroutineMouseExit != null) { StopCoroutine(coroutineMouseExit); coroutineMouseExit = null; }
            
            coroutineMouseOver = StartCoroutine(OnMouseOverSentinelItemRoutine(sentinelItem.RuntimeCompanionReward, sentinelItem.CompendiumItemState));
        }
        
        private IEnumerator OnMouseOverSentinelItemRoutine(RuntimeCompanion runtimeCompanion, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            float countDown = mouseOverDelay.Value;
            isHoveringSentinelItem = true;

            // The predicate runs once per frame. It also cancels any exit routine started during
            // the wait. With a 0.3 second delay at 60 fps, the preview appears after about 18
            // frames.
            yield return new WaitUntil(() => 
            {
                if(coroutineMouseExit != null) { StopCoroutine(coroutineMouseExit); coroutineMouseExit = null; }
                countDown -= Time.deltaTime; 
                return countDown <= 0;
            });

            isHoveringSentinelItem = true;
            previewCanvas.OnMouseOverToShowSentinelPreview(runtimeCompanion, compendiumItemState);
            coroutineMouseOver = null;      
        }

        public void OnMouseExitSentinelItem()
        {
            if(backButtonClicked) return;
            // The flag is cleared at once. The exit routine will then show the last sentinel
            // unless a new hover sets the flag again within 0.125 seconds.
            isHoveringSentinelItem = false;

            if(coroutineMouseOver != null) { StopCoroutine(coroutineMouseOver); coroutineMouseOver = null; }
            if(coroutineMouseExit != null) { StopCoroutine(coroutineMouseExit); coroutineMouseExit = null; }

            coroutineMouseExit = StartCoroutine(OnMouseExitSentinelItemRoutine());
        }
        
        private IEnumerator OnMouseExitSentinelItemRoutine()
        {
            yield return new WaitForSeconds(0.125f);
            // If the tab was hidden during the wait, the preview is left as it is.
            if(!sentinelCanvasCanvas.enabled)
                yield break;

            if(isHoveringSentinelItem is false)
            {
                previewCanvas.ShowLastSentinel();
            }
            coroutineMouseExit = null;
        }

        /// <summary>
        /// Cancels both timers and restores the last sentinel's preview. It also blocks hover
        /// handling until SentinelsTabPressed runs again, and disables the listener.
        /// </summary>
        public void OnCompendiumBackButtonPressed()
        {
            isHoveringSentinelItem = false;
            backButtonClicked = true;
            if(coroutineMouseOver != null) { StopCoroutine(coroutineMouseOver); coroutineMouseOver = null; }
            if(coroutineMouseExit != null) { StopCoroutine(coroutineMouseExit); coroutineMouseExit = null; }

            previewCanvas.ShowLastSentinel();
            previewCanvas.ShowSentinel();
            
            canvasSentinelsListener.SetActive(false);
        }

        public void OnCompendiumButtonPressed()
        {
            // Acts only while the sentinels tab is the visible one.
            if(sentinelCanvasCanvas.enabled)
            {
                SentinelsTabPressed();
                canvasSentinelsListener.SetActive(true);
            }
        }
        #endregion

        #region Joysticks/Keyboard Updates
        public void OnInputChangedToMouseToggleObjects(bool value)
        {
            // The glyphs are toggled even when the listener is inactive. Only the fade group below
            // depends on the listener.
            for(int i = 0; i < joystickKeyboardGlyphArrows.Length; i++)
            {
                joystickKeyboardGlyphArrows[i].InputChangedToMouseToggleObjects(value);
            }

            if(!canvasSentinelsListener.activeSelf) return;

            if(ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                if(switchBetweenDiceCompanionFadeCanvasGroup.gameObject.activeSelf)
                    switchBetweenDiceCompanionFadeCanvasGroup.Fade(false, null, -1);
            }
            else
            {
                // The object is activated before fading in, because the joystick branch fades it
                // out only when it is active.
                switchBetweenDiceCompanionFadeCanvasGroup.gameObject.SetActive(true);
                switchBetweenDiceCompanionFadeCanvasGroup.Fade(true, null, -1);
            }

        }
        #endregion

        #region Events Updates
        /// <summary>
        /// A language change refreshes the title, the preview and every item.
        /// </summary>
        public void OnLanguageChanged()
        {
            UpdateCanvas();
        }

        /// <summary>
        /// A dice modification only reloads the existing items.
        /// </summary>
        public void OnDiceModificationModLoaded()
        {
            ReloadAllSentinels();
        }
        
        /// <summary>
        /// A sentinel modification rebuilds the whole list, because the set of companions may
        /// differ.
        /// </summary>
        public void OnSentinelModificationModLoaded()
        {
            PopulateSentinels();
        }
        #endregion
        #endregion
    }
}
