/*
 * Drives joystick navigation on a CompanionPreviewPanel, whose list holds the panel's reward
 * instances followed by its confirm button. Initialize rebuilds that list, turns on the upper
 * HUD's companion preview mode and suspends the current game state's input when in battle. It then
 * hovers item 0 and enables Update one frame later. Update handles one action per frame in
 * priority order: detail, play (switch the dice/companion view), cancel (hide or go back), select
 * (pick a reward or click a button) and stick movement through a fixed layout.
 * DisableJoystickInput hands focus back to either the battle state or the upper HUD and resets the
 * per-open flags.
 */
using UnityEngine.UI;
using UnityEngine;
using NaughtyAttributes;
using GalreNia.Events;
using System.Collections.Generic;

namespace Astrea
{
    public class CompanionPreviewPanelJoystickInput : BaseJoystickInput
    {
        [SerializeField]
        private ShopRewardCompanionPreviewJoystickInput shopRewardCompanionPreviewJoystickInput;
        [SerializeField]
        private VoidEvent OnHideCompanionPreviewPanel;
        [SerializeField]
        private ZoomableInstanceEvent OnMovedToNewZoomableInstanceCompanionPreview;

        private CompanionPreviewPanel companionPreviewPanel;
        /// <summary>
        /// Index into zoomableInstances; after Initialize, only AxisInput and ConfirmButtonInput
        /// change it.
        /// </summary>
        [ShowNonSerializedField]
        private int currentIndex;
        /// <summary>
        /// Reward index remembered when select jumps to the confirm button, so moving up from
        /// confirm can return to it; -1 means nothing is remembered.
        /// </summary>
        [ShowNonSerializedField]
        private int previewCurrentIndex;
        /// <summary>
        /// When true, cancel raises the hide event; when false, it clicks the panel's back button.
        /// </summary>
        private bool isPreviewCompanion;
        /// <summary>
        /// When true, cancel does nothing at all.
        /// </summary>
        private bool disableBackButton;

        protected override ZoomableInstance GetCurrentZoomableInstance()
        {
            return zoomableInstances[currentIndex];
        }

        /// <summary>
        /// The confirm button is appended after the reward instances, so index 2 is the confirm
        /// button only when the panel has exactly two reward instances.
        /// </summary>
        private int confirmButtonIndex => 2;
        /// <summary>
        /// True in the choose-action state while the upper HUD map is closed; decides where
        /// DisableJoystickInput sends focus back.
        /// </summary>
        private bool isOnBattle => ReferenceSingleton<GameStateManager>.Instance.IsOnChooseActionState && !inputManager.UpperHUDJoystickInput.MapOn;

        private List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();

        public void Initialize(CompanionPreviewPanel companionPreviewPanel, bool isPreviewCompanion, bool disableBackButton = false)
        {
            this.companionPreviewPanel = companionPreviewPanel;
            this.isPreviewCompanion = isPreviewCompanion;
            this.disableBackButton = disableBackButton;
            // The back button is hidden on every Initialize; cancel invokes its onClick from code
            // instead.
            this.companionPreviewPanel.BackButton.SetActive(false);

            inputManager.UpperHUDJoystickInput.SetCompanionPreviewOn(true);

            if (isOnBattle)
            {
                // Paired with the SetDisableCurrentStateInput(false) call in DisableJoystickInput.
                ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(true);
            }

            // Rebuilt on every Initialize so entries from an earlier panel are dropped; rewards
            // keep their array order and the confirm button comes last.
            zoomableInstances.Clear();
            for (int i = 0; i < companionPreviewPanel.CompanionRewardInstances.Length; i++)
            {
                zoomableInstances.Add(companionPreviewPanel.CompanionRewardInstances[i].GetComponent<ZoomableInstance>());
            }
            zoomableInstances.Add(companionPreviewPanel.ConfirmButton.GetComponent<ZoomableInstance>());

            currentIndex = 0;
            CurrentZoomableInstanceOnMouseOverExit(true);

            // Enabling happens inside the deferred callback, so Update cannot run before the first
            // moved event has been raised.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                OnMovedToNewZoomableInstanceCompanionPreview.Raise(GetCurrentZoomableInstance());
                enabled = true;
            });
        }

        public override void OnAfterOptionPressed()
        {
            // Reward instances use their joystick-specific hover methods around the pause menu;
            // other items go through the shared helper.
            if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                (GetCurrentZoomableInstance() as RewardZoomableInstance).OnMouseExitJoystick();
            }
            else
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
            }
        }

        public override void OnAfterResumePressed()
        {
            if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                (GetCurrentZoomableInstance() as RewardZoomableInstance).OnMouseOverJoystick();
            }
            else
            {
                CurrentZoomableInstanceOnMouseOverExit(true);
            }
        }

        public override void CurrentZoomableInstanceOnMouseOverExit(bool value)
        {
            // Reward instances are driven through pointer enter and exit with null event data
            // rather than OnMouseOver and OnMouseExit.
            if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                RewardZoomableInstance rewardZoomableInstance = GetCurrentZoomableInstance() as RewardZoomableInstance;
                if (value)
                    rewardZoomableInstance.OnPointerEnter(null);
                else
                    rewardZoomableInstance.OnPointerExit(null);
            }
            else
            {
                if (value)
                    GetCurrentZoomableInstance().OnMouseOver();
                else
                    GetCurrentZoomableInstance().OnMouseExit();
            }
        }

        private void Update()
        {
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed()) return;

            // A true result means the detail button consumed this frame's input.
            if (DetailButtonInput()) return;
            else if (inputManager.GetPlayButtonUp())
            {
                companionPreviewPanel.SwitchBetweenDiceCompanionButton.PressButton();
            }
            else if (inputManager.GetCancelButtonUp())
            {
                if (disableBackButton) return;

                // Either way, DisableJoystickInput runs after the hide or back action and returns
                // focus elsewhere.
                if (isPreviewCompanion)
                {
                    OnHideCompanionPreviewPanel.Raise();
                    DisableJoystickInput();
                }
                else
                {
                    companionPreviewPanel.BackButton.GetComponent<Button>().onClick.Invoke();
                    DisableJoystickInput();
                }
            }
            else if (inputManager.GetSelectButtonUp())
            {
                ConfirmButtonInput();
            }
            else if (inputManager.GetAxisInput())
            {
                // Hover is cleared before the move and set after it, even when the move was
                // refused; listeners are then told about the current item.
                CurrentZoomableInstanceOnMouseOverExit(false);
                AxisInput();
                CurrentZoomableInstanceOnMouseOverExit(true);
                OnMovedToNewZoomableInstanceCompanionPreview.Raise(GetCurrentZoomableInstance());
            }
        }

        private bool DetailButtonInput()
        {
            return shopRewardCompanionPreviewJoystickInput.DetailButtonInput(GetCurrentZoomableInstance(), companionPreviewPanel.SwitchBetweenDiceCompanionButton.ShowingCompanion); 
        }

        /// <summary>
        /// Reward items are picked through their CompanionPreviewRewardButton, and if the confirm
        /// button is then active, focus jumps to it. Example: select on reward 1 sets
        /// previewCurrentIndex to 1 and currentIndex to 2. Any other item is treated as a plain
        /// Button and fires only when interactable.
        /// </summary>
        private void ConfirmButtonInput()
        {
            var companionPreviewRewardButton = GetCurrentZoomableInstance().GetComponent<CompanionPreviewRewardButton>();

            if (companionPreviewRewardButton != null)
            {
                companionPreviewRewardButton.OnPointerDown(null);

                if (IsConfirmButtonActive())
                {
                    previewCurrentIndex = currentIndex;
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    currentIndex = confirmButtonIndex;
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
            }
            else
            {
                bool isSwithToDice = GetCurrentZoomableInstance().gameObject == companionPreviewPanel.SwitchBetweenDiceCompanionButton.gameObject;

                var button = GetCurrentZoomableInstance().GetComponent<Button>();

                if (button.interactable)
                {
                    // The dice/companion switch keeps this navigation running; every other button
                    // disables it before its click runs.
                    if (!isSwithToDice)
                        DisableJoystickInput();

                    button.onClick.Invoke();
                }
            }
        }

        /// <summary>
        /// Ends a joystick session. In battle it re-hovers the input manager's current item and
        /// resumes state input. Otherwise it leaves companion preview mode on the upper HUD and
        /// re-hovers its right-side item when one is selected (index not -1).
        /// </summary>
        private void DisableJoystickInput()
        {
            if (isOnBattle)
            {
                inputManager.CurrentZoomableInstance.OnMouseOver();
                ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(false);
            }
            else
            {
                inputManager.UpperHUDJoystickInput.SetCompanionPreviewOn(false);
                if (inputManager.UpperHUDJoystickInput.UpperHUDNavigationRightIndex != -1)
                    inputManager.UpperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD().OnMouseOver();
            }

           // Clears this panel's hover, stops Update and resets both flags, so the next Initialize
           // must set them again.
           CurrentZoomableInstanceOnMouseOverExit(false);

            enabled = false;
            isPreviewCompanion = false;
            disableBackButton = false;
        }

        /// <summary>
        /// Hand-coded layout: items 0 and 1 sit side by side with the confirm button below them at
        /// 2. Moving right from 0 needs reward slot 1 to be active, and moving down needs the
        /// confirm button to be active.
        /// </summary>
        private void AxisInput()
        {
            if (currentIndex == 0)
            {
                if (inputManager.GetHorizontalAxisRight())
                {
                    if (IsCompanionRewardInstanceActive(1))
                        currentIndex = 1;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    if (IsConfirmButtonActive())
                        currentIndex = confirmButtonIndex;
                }
            }
            else if(currentIndex == 1)
            {
                if (inputManager.GetHorizontalAxisLeft())
                {
                    currentIndex = 0;
                }
                else if (inputManager.GetVerticalAxisDown())
                {
                    if (IsConfirmButtonActive())
                        currentIndex = confirmButtonIndex;
                }
            }
            else if (currentIndex == 2)
            {
                if (inputManager.GetHorizontalAxisRight())
                {
                    if (IsConfirmButtonActive())
                        currentIndex = confirmButtonIndex;
                }
                else if (inputManager.GetVerticalAxisUp())
                {
                    // Up from confirm goes to 0 while confirm is active. Otherwise it returns to
                    // the remembered reward and clears the memory, or stays put when
                    // previewCurrentIndex is -1.
                    if (IsConfirmButtonActive())
                        currentIndex = 0;
                    else if (previewCurrentIndex != -1)
                    {
                        currentIndex = previewCurrentIndex;
                        previewCurrentIndex = -1;
                    }
                }
            }

            else if (currentIndex == 3)
            {
                // Index 3 only moves up, to item 1.
                if (inputManager.GetVerticalAxisUp())
                {
                    currentIndex = 1;
                }
            }
        }

        private bool IsCompanionRewardInstanceActive(int index)
        {
            // A reward slot counts as active when the first entry of its NoCompanionObjectsToHide
            // is active in the hierarchy.
            return companionPreviewPanel.CompanionRewardInstances[index].NoCompanionObjectsToHide.First().activeInHierarchy;
        }

        /// <summary>
        /// activeInHierarchy is false when the button or any of its parents is inactive.
        /// </summary>
        private bool IsConfirmButtonActive()
        {
            return companionPreviewPanel.ConfirmButton.activeInHierarchy;
        }
    }
}
