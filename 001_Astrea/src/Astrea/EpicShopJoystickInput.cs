/*
 * Drives gamepad focus around the epic shop screen, where focus is an index into the inherited
 * zoomableInstances list. Initialize fills that list in a fixed order (dice rewards, omen rewards,
 * leave button, fixed shop items, confirm button) and picks the first usable slot, and the index
 * getters below compute positions from those same array lengths. AxisInput sends each press to one
 * handler per focused slot, which moves currentIndex to the nearest active neighbour or hands
 * focus to the upper HUD. previewCurrentIndex holds the slot left when dropping to the shuffle or
 * confirm button so that moving back returns there; -1 means nothing is remembered.
 */
using UnityEngine;

namespace Astrea
{
    public class EpicShopJoystickInput : ShopJoystickInput
    {
        /// <summary>
        /// Serialized handler for the detail/preview button of the focused reward;
        /// DetailButtonInput forwards to it.
        /// </summary>
        [SerializeField]
        private ShopRewardDicePreviewJoystickInput shopRewardDicePreviewJoystickInput;
        
        /// <summary>
        /// Set by Initialize from the ShopPanel cast; every index helper reads it, so none of them
        /// may run before Initialize.
        /// </summary>
        private EpicShopPanel epicShopPanel;

        /// <summary>
        /// List index of the last dice reward; with two dice rewards this is 1.
        /// </summary>
        private int diceRewardInstancesLastIndex{ get {return epicShopPanel.DiceRewardInstances.Length - 1;}}
        /// <summary>
        /// List index of the last omen reward, since omens follow the dice rewards; with two dice
        /// and two omens this is 1 + 2 = 3.
        /// </summary>
        private int omenRewardInstancesLastIndex{ get {return diceRewardInstancesLastIndex + epicShopPanel.OmenRewardInstances.Length;} }
        
        /// <summary>
        /// A value of true simulates the pointer entering the focused item and false simulates it
        /// leaving, so highlights follow gamepad focus. Reward items get their own pointer handlers
        /// called with default event data; every other item uses the base behaviour.
        /// </summary>
        public override void CurrentZoomableInstanceOnMouseOverExit(bool value)
        {
            if (GetCurrentZoomableInstance() is RewardZoomableInstance)
            {
                RewardZoomableInstance rewardZoomableInstance = GetCurrentZoomableInstance() as RewardZoomableInstance;
                if (value)
                    rewardZoomableInstance.OnPointerEnter(default);
                else
                    rewardZoomableInstance.OnPointerExit(default);
            }
            else
            {
                base.CurrentZoomableInstanceOnMouseOverExit(value);
            }
        }
        
        /// <summary>
        /// Leave sits right after the omen rewards, matching where Initialize adds it; with two
        /// dice and two omens this is 4.
        /// </summary>
        protected override int GetSkipOrLeaveButtonIndex()
        {
            return omenRewardInstancesLastIndex + 1;
        }
        
        /// <summary>
        /// One past leave, which is the list slot where Initialize adds the first fixed shop item;
        /// 5 in the two-dice, two-omen layout.
        /// </summary>
        protected override int GetShuffleButtonIndex()
        {
            return omenRewardInstancesLastIndex + 2;
        }
        
        /// <summary>
        /// Three past the last omen reward, giving 6 in the two-dice, two-omen layout.
        /// </summary>
        protected override int GetConfirmButtonIndex()
        {
            return omenRewardInstancesLastIndex + 3;
        }
        
        /// <summary>
        /// The index is a list position, which equals the dice array position because dice rewards
        /// are added to the list first.
        /// </summary>
        public bool IsDiceRewardInstanceActive(int index)
        {
            return epicShopPanel.DiceRewardInstances[index].ShopItemInstance.IsShopItemInstanceActive;
        }
        
        /// <summary>
        /// The index is a list position, not an omen array position, so the dice count is
        /// subtracted: with two dice rewards, index 2 reads omen 0 and index 3 reads omen 1.
        /// </summary>
        public bool IsOmenRewardInstanceActive(int index)
        {
            int omenRewardInstanceIndex = index - epicShopPanel.DiceRewardInstances.Length;
            return epicShopPanel.OmenRewardInstances[omenRewardInstanceIndex].ShopItemInstance.IsShopItemInstanceActive;
        }
        
        public override void Initialize(ShopPanel shopPanel)
        {
            // The base runs first, then the cast. The additions below append, so their order fixes
            // every index the getters return.
            base.Initialize(shopPanel);
            
            epicShopPanel = shopPanel as EpicShopPanel;
            
            for (int i = 0; i < epicShopPanel.DiceRewardInstances.Length; i++)
            {
                zoomableInstances.Add(epicShopPanel.DiceRewardInstances[i].GetComponent<ZoomableInstance>());
            }
            
            for (int i = 0; i < epicShopPanel.OmenRewardInstances.Length; i++)
            {
                zoomableInstances.Add(epicShopPanel.OmenRewardInstances[i].GetComponent<ZoomableInstance>());
            }
            
            skipButtonJoystickKeyboardGlyph = null;
            // The keyboard glyph is looked up under the leave button's object, replacing any
            // earlier glyph.
            skipButtonJoystickKeyboardGlyph = shopPanel.LeaveButtonZoomableInstance.GetComponentInChildren<SkipButtonJoystickKeyboardGlyph>();
            
            zoomableInstances.Add(shopPanel.LeaveButtonZoomableInstance);
            
            for (int i = 0; i < shopPanel.FixedShopItems.Length; i++)
            {
                FixedShopItem fixedShopItem = shopPanel.FixedShopItems[i];
                zoomableInstances.Add(fixedShopItem.shopItemInstance.GetComponent<ZoomableInstance>());
            }
            
            zoomableInstances.Add(shopPanel.ConfirmButtonZoomableInstance);
            
            // Clears any slot remembered from a previous visit so that leave, shuffle or confirm
            // navigation cannot jump to a stale index.
            previewCurrentIndex = -1;
            currentIndex = GetFirstActiveDiceRewardOrOmenRewardInstance();
            
            DefaultInitialize(true);
        }

        /// <summary>
        /// Chooses the starting focus in this order: the first active dice reward, then the first
        /// active omen reward, then shuffle if it is active, with leave as an unchecked fallback.
        /// With dice 0 inactive and dice 1 active, it returns 1.
        /// </summary>
        private int GetFirstActiveDiceRewardOrOmenRewardInstance()
        {
            for (int i = 0; i < epicShopPanel.DiceRewardInstances.Length; i++)
            {
                if (IsDiceRewardInstanceActive(i))
                    return i;
            }
        
            for (int i = 0; i < epicShopPanel.OmenRewardInstances.Length; i++)
            {
                // The omen check takes list positions, so the dice count is added before the call
                // and the sum is returned unchanged.
                if (IsOmenRewardInstanceActive(i + epicShopPanel.DiceRewardInstances.Length))
                    return i + epicShopPanel.DiceRewardInstances.Length;
            }
        
            if (IsShuffleButtonActive())
                return GetShuffleButtonIndex();
        
            return GetSkipOrLeaveButtonIndex();
        }
        
        /// <summary>
        /// Returns whether the preview input handled the focused item. When it did and the
        /// confirm/cancel/inspect/play button is released in the same call, focus also advances to
        /// the next zoomable instance.
        /// </summary>
        protected override bool DetailButtonInput()
        {
            bool value = shopRewardDicePreviewJoystickInput.DetailButtonInput(GetCurrentZoomableInstance());
        
            if (value && inputManager.GetConfirmCanceInspectOrPlayButtonUp())
            {
                inputManager.MoveToNextZoomableInstance(GetCurrentZoomableInstance());
            }
        
            return value;
        }
        
        /// <summary>
        /// On a reward item the press is simulated with OnPointerDown; any other item goes through
        /// the shared non-reward confirm path.
        /// </summary>
        protected override void ConfirmButtonInput()
        {
            RewardButton rewardButton = GetCurrentZoomableInstance().GetComponent<RewardButton>();
            if (rewardButton != null)
            {
                rewardButton.OnPointerDown(default);
        
                // When the press leaves the confirm button active, focus jumps to it and the
                // reward slot is kept in previewCurrentIndex, so moving up returns there.
                if (IsConfirmButtonActive())
                {
                    previewCurrentIndex = currentIndex;
            
                    // Exit is sent before currentIndex changes so the old item loses its
                    // highlight, and enter is sent afterwards so the confirm button gains it.
                    CurrentZoomableInstanceOnMouseOverExit(false);
                    currentIndex = GetConfirmButtonIndex();
                    GetCurrentZoomableInstance().SetEnableDelayHighlight(true);
                    CurrentZoomableInstanceOnMouseOverExit(true);
                }
            }
            else
            {
                NonRewardButtonsConfirmButtonPressed(false);
            
                // Shop input is enabled again only when the press was on the confirm button.
                if (WasConfirmButtonPressed())
                {
                    EnableShopJoystickInput();
                }
            }
        }
        
        /// <summary>
        /// Returns true only when focus left for the upper HUD; a move within the shop still
        /// returns false.
        /// </summary>
        protected override bool AxisInput()
        {
            if (ShopNavigation()) return true;

            return false;
        }

        /// <summary>
        /// Slots 0 and 1 are treated as the two dice rewards and slots 2 and 3 as the two omen
        /// rewards, matching Initialize's order when each array holds two items. Other indices are
        /// compared against the computed button positions, and an unmatched index does nothing.
        /// </summary>
        private bool ShopNavigation()
        {
            if (currentIndex == 0)
            {
                if (LeftEpicDiceInput()) return true;
            }
            else if (currentIndex == 1)
            {
                if (RightEpicDiceInput()) return true;
            }
            else if (currentIndex == 2)
            {
                if (LeftOmenInput()) return true;
            }
            else if (currentIndex == 3)
            {
                if (RightOmenInput()) return true;
            }
            else if (currentIndex == GetSkipOrLeaveButtonIndex())
            {
                if (LeaveButtonInput()) return true;
            }
            else if (currentIndex == GetShuffleButtonIndex())
            {
                if (ShuffleInput()) return true;
            }
            else if (currentIndex == GetConfirmButtonIndex())
            {
                if (ConfirmInput()) return true;
            }

            return false;
        }

        /// <summary>
        /// From the left dice reward, up leaves for the HUD, and right takes the first active
        /// target in the order right dice, confirm, left omen, shuffle, right omen.
        /// </summary>
        private bool LeftEpicDiceInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                return true;
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                if (IsDiceRewardInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else if (IsConfirmButtonActive())
                {
                    GoToConfirmButton();
                }
                else if (IsOmenRewardInstanceActive(2))
                {
                    currentIndex = 2;
                }
                else if (IsShuffleButtonActive())
                {
                    currentIndex = GetShuffleButtonIndex();
                }
                else if (IsOmenRewardInstanceActive(3))
                {
                    currentIndex = 3;
                }
            }

            return false;
        }

        /// <summary>
        /// From the right dice reward, left goes to the left dice if it is active, and right tries
        /// confirm, left omen, shuffle, then right omen.
        /// </summary>
        private bool RightEpicDiceInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                return true;
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                if (IsDiceRewardInstanceActive(0))
                {
                    currentIndex = 0;
                }
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                if (IsConfirmButtonActive())
                {
                    GoToConfirmButton();
                }
                else if (IsOmenRewardInstanceActive(2))
                {
                    currentIndex = 2;
                }
                else if (IsShuffleButtonActive())
                {
                    currentIndex = GetShuffleButtonIndex();
                }
                else if (IsOmenRewardInstanceActive(3))
                {
                    currentIndex = 3;
                }
            }

            return false;
        }

        /// <summary>
        /// From the left omen, up goes to the right side of the HUD. Down records slot 2 before
        /// moving to shuffle or confirm, so a later up or right press can return here.
        /// </summary>
        private bool LeftOmenInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                return true;
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                if (IsDiceRewardInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else if (IsDiceRewardInstanceActive(0))
                {
                    currentIndex = 0;
                }
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (IsShuffleButtonActive())
                {
                    previewCurrentIndex = 2;
                    currentIndex = GetShuffleButtonIndex();
                }
                else if (IsConfirmButtonActive())
                {
                    previewCurrentIndex = 2;
                    GoToConfirmButton();
                }
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                if (IsOmenRewardInstanceActive(3))
                {
                    currentIndex = 3;
                }
            }

            return false;
        }

        /// <summary>
        /// This mirrors the left omen: left prefers the left omen before either dice reward, and
        /// down records slot 3.
        /// </summary>
        private bool RightOmenInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                return true;
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                if (IsOmenRewardInstanceActive(2))
                {
                    currentIndex = 2;
                }
                else if (IsDiceRewardInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else if (IsDiceRewardInstanceActive(0))
                {
                    currentIndex = 0;
                }
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (IsShuffleButtonActive())
                {
                    previewCurrentIndex = 3;
                    currentIndex = GetShuffleButtonIndex();
                }
                else if (IsConfirmButtonActive())
                {
                    previewCurrentIndex = 3;
                    GoToConfirmButton();
                }
            }

            return false;
        }

        /// <summary>
        /// From leave, both right and up first return to any remembered slot and clear it.
        /// Otherwise right scans the slots from left to right, while up checks only the dice
        /// rewards before handing off to the HUD.
        /// </summary>
        private bool LeaveButtonInput()
        {
            if (inputManager.GetHorizontalAxisRight())
            {
                if (previewCurrentIndex != -1)
                {
                    currentIndex = previewCurrentIndex;
                    previewCurrentIndex = -1;
                }
                else if (IsDiceRewardInstanceActive(0))
                {
                    currentIndex = 0;
                }
                else if (IsDiceRewardInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else if (IsOmenRewardInstanceActive(2))
                {
                    currentIndex = 2;
                }
                else if (IsShuffleButtonActive())
                {
                    currentIndex = GetShuffleButtonIndex();
                }
                else if (IsOmenRewardInstanceActive(3))
                {
                    currentIndex = 3;
                }
                else if (IsConfirmButtonActive())
                {
                    GoToConfirmButton();
                }
            }
            else if (inputManager.GetVerticalAxisUp())
            {
                if (previewCurrentIndex != -1)
                {
                    currentIndex = previewCurrentIndex;
                    previewCurrentIndex = -1;
                }
                else if (IsDiceRewardInstanceActive(0))
                {
                    currentIndex = 0;
                }
                else if (IsDiceRewardInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.TryGoToUpperHUDLeftFirstItemIfNotGoUpperHUDRight();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// From shuffle, moving down to confirm records the shuffle index itself, so up from
        /// confirm comes back to shuffle rather than to a reward.
        /// </summary>
        private bool ShuffleInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                // A remembered slot wins over scanning, and resetting it to -1 stops the next
                // visit from reusing it.
                if (previewCurrentIndex != -1)
                {
                    currentIndex = previewCurrentIndex;
                    previewCurrentIndex = -1;
                }
                else if (IsOmenRewardInstanceActive(2))
                {
                    currentIndex = 2;
                }
                else if (IsOmenRewardInstanceActive(3))
                {
                    currentIndex = 3;
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                    return true;
                }
            }
        
            else if (inputManager.GetHorizontalAxisLeft())
            {
                if (IsDiceRewardInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else if (IsDiceRewardInstanceActive(0))
                {
                    currentIndex = 0;
                }
            }
            else if (inputManager.GetHorizontalAxisRight())
            {
                if (IsOmenRewardInstanceActive(3))
                {
                    currentIndex = 3;
                }
            }
            else if (inputManager.GetVerticalAxisDown())
            {
                if (IsConfirmButtonActive())
                {
                    previewCurrentIndex = GetShuffleButtonIndex();
                    GoToConfirmButton();
                }
            }

            return false;
        }

        /// <summary>
        /// From confirm, up prefers a remembered slot, then shuffle, then either omen, and hands
        /// off to the HUD when none of these is active.
        /// </summary>
        private bool ConfirmInput()
        {
            if (inputManager.GetVerticalAxisUp())
            {
                if (previewCurrentIndex != -1)
                {
                    currentIndex = previewCurrentIndex;
                    previewCurrentIndex = -1;
                }
                else if (IsShuffleButtonActive())
                {
                    currentIndex = GetShuffleButtonIndex();
                }
                else if (IsOmenRewardInstanceActive(2))
                {
                    currentIndex = 2;
                }
                else if (IsOmenRewardInstanceActive(3))
                {
                    currentIndex = 3;
                }
                else
                {
                    inputManager.UpperHUDJoystickInput.GoToUpperHUDRightFirstItem();
                    return true;
                }
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                if (IsDiceRewardInstanceActive(1))
                {
                    currentIndex = 1;
                }
                else if (IsDiceRewardInstanceActive(0))
                {
                    currentIndex = 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves focus to confirm and turns off its delayed highlight, whereas ConfirmButtonInput
        /// turns it on.
        /// </summary>
        private void GoToConfirmButton()
        {
            currentIndex = GetConfirmButtonIndex();
            GetCurrentZoomableInstance().SetEnableDelayHighlight(false);
        }
    }
}
