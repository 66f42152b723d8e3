/*
 * Runs the forge dice pool panel. OnForgeDiceReward rebuilds a temporary copy of the player's dice
 * and raises the show event with that copy, so the pool canvas works on the copy and not the real
 * inventory. On confirm, OnDiceFaceToForgeConfirm swaps one old die for the forged one in the real
 * inventory and counts the forge. It then runs and clears the one-shot after-confirm callback, and
 * hides the panel after a configured delay. Skip and Back also hide the panel and drop the
 * callback, but only Skip and confirm hand control back to the end-of-battle flow.
 */
using System;
using System.Collections.Generic;
using Astrea;
using NaughtyAttributes;
using GalreNia;
using GalreNia.ObjectPool;
using GalreNia.Variables;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>Handles the forge dice panel events.</summary>
    public class ForgeDicePanel : DestroyDuplicateForgeDicePoolPanel
    {
        [Header("Forge Animation")]
        [SerializeField] private FloatReference delayToHideDicePanel;
        
        [Header("Dice Inventories")]
        [SerializeField] private PlayerDiceInventoryData playerAllDice;
        /// <summary>
        /// Scratch inventory, cleared and refilled from playerAllDice on every forge reward so the
        /// pool canvas shows a copy.
        /// </summary>
        [SerializeField] private PlayerDiceInventoryData playerAllDiceTemporary;
        [SerializeField] private VoidEvent OnHideForgeDiceOnPoolCanvas;
        [SerializeField] private PlayerDiceInventoryDataEvent OnShowForgeDiceOnPoolCanvas;
        
        [Header("Forge Reward")]
        [SerializeField] private ForgeDiceRewardReference forgeDiceRewardReference;
        [SerializeField] private MapHandler mapHandler;
        
        [Header("Achievement")]
        [SerializeField] private AchievementData dicesmithingTimeAchievementData;
        
        [Header("Dice Face Instance 2D")]
        [SerializeField] private DiceFaceInstance2D diceFaceInstance2DTitle;
        
        /// <summary>
        /// One-shot callback: set through SetOnAfterConfirmingAction, invoked once on confirm, and
        /// nulled on confirm, skip and back so it cannot fire for a later reward.
        /// </summary>
        [ShowNonSerializedField] private Action OnAfterConfirming;
        
        private void Start()
        {
            
        }

        public void SetOnAfterConfirmingAction(Action OnActionAfterConfirmingAction = null) => OnAfterConfirming = OnActionAfterConfirmingAction;
        
        protected override Action<DicePreview> GetJoystickConfirmButtonAction()
        {
            // First joystick stage: marks the die preview as chosen, then hands joystick input to
            // that preview's faces with the face-level handler below as their confirm action.
            return (DicePreview dicePreview) =>
            {
                ReferenceSingleton<InputManager>.Instance.SetDicePreviewOnTrueAllDicePanelJoystickInput();
                ReferenceSingleton<InputManager>.Instance.InitializeDicePreviewJoystickInput(false, dicePreview.GetComponent<DicePreview>(), false, GetJoystickConfirmButtonDicePreviewAction());
            };
        }

        protected override Func<DiceFaceInstance2D, bool> GetJoystickConfirmButtonDicePreviewAction()
        {
            return (DiceFaceInstance2D diceFaceInstance2D) =>
            {
                // Faces here are expected to be DiceFaceInstance2DForge; a non-forgeable face
                // sends no click and leaves joystick input enabled.
                if ((diceFaceInstance2D as DiceFaceInstance2DForge).DiceFaceInstanceIsNonForgeableFace()) return false; //return false for not run code below!
                  
                // Reuses the face button's own onClick, so joystick and pointer selection run the
                // same handlers before panel joystick updates are turned off.
                diceFaceInstance2D.GetComponent<Button>().onClick.Invoke();
                ReferenceSingleton<InputManager>.Instance.DisableAllDicePanelJoystickInputUpdate();
                return true;
            };
        }

        protected override String GetDicePoolNameTitle(PlayerDiceInventoryData playerDiceInventoryData) => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ForgeDicePoolTitle");

        private void SkipPanel()
        {
            OnAfterConfirming = null;
            OnHideForgeDiceOnPoolCanvas.Raise();
            
            // On an event node the end-of-battle state goes to the map without its delays; when a
            // shop is set up the game state is left unchanged.
            if(mapHandler.IsEventSetup) ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
            if(!mapHandler.IsShopSetup) ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
        }

        private void BackPanel()
        {
            // Back only hides the panel and drops the callback; unlike skip it does not touch the
            // game state.
            OnAfterConfirming = null;
            OnHideForgeDiceOnPoolCanvas.Raise();
        }

        /// <summary>Called by the ForgeDiceReward scriptable object.</summary>
        public void OnForgeDiceReward()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            // The title shows the face this reward offers, read from forgeDiceRewardReference,
            // which ForgeDiceReward.GetReward sets before raising its event.
            diceFaceInstance2DTitle.Initialize(null, forgeDiceRewardReference.Value.DiceFace, CompendiumItemState.Discovered);
            
            // Clearing first keeps the copy equal to playerAllDice instead of stacking on top of a
            // previous reward's copy.
            playerAllDiceTemporary.ClearAllDices();
            for(int i = 0; i < playerAllDice.InventoryItems.Count; i++) //Copy values of playerAllDice to playerAllDiceTemporary
            {
                InventoryItem inventoryItem = playerAllDice.InventoryItems[i];
                playerAllDiceTemporary.IncreaseDiceAmount(inventoryItem.dice, inventoryItem.amount, false, true);
            }
            OnShowForgeDiceOnPoolCanvas.Raise(playerAllDiceTemporary);
        }

        /// <summary>Called by ForgeDicePoolCanvas's forge dice panel ChooseDiceToConfirmState when clicked to confirm selection.</summary>
        public void OnDiceFaceToForgeConfirm(List<Dice> dice)
        {
            dicesmithingTimeAchievementData.Unlock(true);
            
            // The list needs at least two entries: index 0 is the die being replaced and index 1
            // is its forged result; exactly one of each is swapped.
            Dice oldDice = dice[0];
            Dice dicePreview2DInstanceDice = dice[1];
            
            playerAllDice.DecreaseDiceAmount(oldDice, 1, true);
            playerAllDice.IncreaseDiceAmount(dicePreview2DInstanceDice, 1, true);

            // Only the hide and state change wait for the delay; the lines after this run at once,
            // so the callback fires before the panel hides.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToHideDicePanel.Value, () =>
            {
                OnHideForgeDiceOnPoolCanvas.Raise(); //Hide the panel after obj move.
                
                if(mapHandler.IsEventSetup) ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;
                if(!mapHandler.IsShopSetup) ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
            });

            // Back is ignored from here on, including during the hide delay.
            canUseBackButton = false;
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DiceFacesForgedAmount++;
            
            // Invoked and then nulled, so it runs at most once per confirm.
            OnAfterConfirming?.Invoke();
            OnAfterConfirming = null;
        }
        
        /// <summary>Returns the function to be executed after the panel shows up.</summary>
        protected override Action AfterFadeAction() 
        {
            return () => 
            {
                // Returns the GameObject of transform.parent to PoolHandler once the fade ends, so
                // this panel goes back to the pool together with it.
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(transform.parent.gameObject); //transform.parent is the ForgeDiceRewardPanel
            };
        }
        
        /// <summary>Called by UI Back Button when pressed.</summary>
        public void OnBackForgeDicePanelButtonPressed()
        {
            // canUseBackButton is inherited; this class sets it false after a confirm.
            if(!canUseBackButton) return;
            BackPanel();
        }

        /// <summary>Called by UI Skip Button when pressed.</summary>
        public void OnSkipForgeDicePanelButtonPressed() => SkipPanel();

        /// <summary>Called by the ForgeDicePanel's ForgeDicePanel script.</summary>
        public void OnDiceFaceToForgeChosen(List<Dice> dice) => isAnyOtherPanelOpened = true;
        
        /// <summary>Called by the ForgeDicePanel's ForgeDicePanel script.</summary>
        public void OnCancelForge() //Need to wait a frame to prevent player pressing skip event reward twice...
        {
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                // The flag stays true for the rest of the current frame, so input handled in that
                // frame still sees a panel open.
                isAnyOtherPanelOpened = false;
            });
        }
    }
}
