/*
 * Runs the epic shop screen, which offers a row of epic-tier dice and a row of omens. Draws use
 * Unity's random state, which is restored from currentRandomState and saved back to it, so they
 * continue one seeded sequence across openings and shuffles. Each drawn entry fills one slot and
 * binds that slot's ShopItemInstance to the matching EpicShop item. Reopening keeps the earlier
 * offer. Closing and shuffling first store the receive-dice animations of unbought slots.
 */
using GalreNia.CanvasGroups;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea {
    public class EpicShopPanel : ShopPanel {
#region Dice

        [Header("Dice Shop")]
        [SerializeField] private DiceRewardInstance[] diceRewardInstances;
        [SerializeField] private DiceReward diceReward;
        [SerializeField] private DiceTier epicDiceTier;
        [SerializeField] private DicesRewardsListsList dicesRewardsListsList;

#endregion

#region Omens

        [Header("Omens")]
        [SerializeField] private OmenRewardInstance[] omenRewardInstances;
        [SerializeField] private OmenReward omenReward;
        [SerializeField] private OmensListsList omensListsList;

#endregion

#region Debug

        [Header("Debug")]
        [SerializeField] private bool debugDice;
        [SerializeField] private List<Dice> debugDiceList;
        [SerializeField] private bool debugOmens;
        [SerializeField] private List<OmenData> debugOmensList;

#endregion
#region Public

        public DiceRewardInstance[] DiceRewardInstances { get { return diceRewardInstances; } }
        public OmenRewardInstance[] OmenRewardInstances { get { return omenRewardInstances; } }

#endregion

        private EpicShop epicShop;

#region Func

        public override void Initialize(GenericShop genericShop) {
            // A panel that is already set up is only restored and faded in, so its earlier offer
            // and purchases stay in place instead of being drawn again.
            if(initialized) {
                LoadLastStateBeforeExitShop();
                InitializeJoystick();
                this.fadeCanvasGroup.Fade(true);
                return;
            }

            // This cast must succeed, because every slot is later bound to an item read from
            // epicShop.
            this.epicShop = genericShop as EpicShop;
            base.Initialize(genericShop);
            // These lists are cleared only on first setup. Later shuffles keep adding to them, so
            // they hold every entry drawn since then.
            this.diceReward.JustShuffledDiceData.Clear();
            this.omenReward.JustShuffledOmenData.Clear();
            PopulateEpicAndOmenShopItems();
            InitializeJoystick();
        }

        private void InitializeJoystick() {
            this.inputManager.InitializeEpicShopJoystickInput(this);
        }

        private void PopulateEpicAndOmenShopItems() {
            // Restoring the stored state before drawing, and saving it afterwards, makes the draws
            // depend only on that state and not on other Random calls made between openings.
            UnityEngine.Random.state = this.currentRandomState;
            PopulateEpicDice();
            PopulateOmens();
            this.currentRandomState = UnityEngine.Random.state;
        }
        
        private void PopulateEpicDice() {
            List<Dice> dices = GetEpicDice();
            // Discovery and the just-shuffled list record the real draw, even when the debug list
            // then replaces what the slots show.
            this.dicesRewardsListsList.DiceDiscovered(dices, false);
            this.diceReward.JustShuffledDiceData.AddRange(dices);
            if(debugDice) {
                dices = this.debugDiceList;
            }

            // The dice list, including the debug list when debugDice is set, must hold at least as
            // many entries as there are slots.
            for(int i = 0; i < this.diceRewardInstances.Length; ++i) {
                var _diceRewardInstances = this.diceRewardInstances[i];
                _diceRewardInstances.Populate(dices[i]);
                _diceRewardInstances.GetComponent<ShopItemInstance>().Initialize(this.epicShop.EpicDiceShopItem);
            }
        }

        private List<Dice> GetEpicDice() {
            var _diceTiers = new[] { this.epicDiceTier };
            // Asks for one die per slot, taken only from the epic tier.
            return this.diceReward.GetDice(_diceTiers, this.diceRewardInstances.Length, true);
        }

        private void PopulateOmens() {
            List<OmenData> omens = this.omenReward.GetOmens(this.omenRewardInstances.Length);
            this.omensListsList.BlessingsDiscovered(omens);
            this.omenReward.JustShuffledOmenData.AddRange(omens);
            if(debugOmens) {
                omens = this.debugOmensList;
            }

            // The omens, or the debug list, must likewise cover every omen slot.
            for(int i = 0; i < this.omenRewardInstances.Length; ++i) {
                var _omenRewardInstance = this.omenRewardInstances[i];

                _omenRewardInstance.Initialize(omens[i]);
                _omenRewardInstance.GetComponent<ShopItemInstance>().Initialize(this.epicShop.OmenShopItem);
            }
        }
#endregion
#region Public

        private void LoadLastStateBeforeExitShop() {
            // Only unbought dice slots spawn their die again. Bought omen slots get their
            // hide-when-bought toggle called with false.
            for(int i = 0; i < diceRewardInstances.Length; ++i) {
                if(!diceRewardInstances[i].ShopItemInstance.WasBought) {
                    diceRewardInstances[i].SpawnDice();
                }
            }

            for(int i = 0; i < omenRewardInstances.Length; ++i) {
                if(omenRewardInstances[i].WasBought) {
                    omenRewardInstances[i].ToggleGameObjectToHideWhenBought(false);
                }
            }
        }
        public override void OnShuffleShopItemTriggered() {
            StoreReceiveDiceAnimations();
            PopulateEpicAndOmenShopItems();
        }

        private void StoreReceiveDiceAnimations() {
            for(int i = 0; i < diceRewardInstances.Length; ++i) {
                if(!diceRewardInstances[i].ShopItemInstance.WasBought) {
                    diceRewardInstances[i].StoreReceiveDiceAnimation();
                }
            }
        }

        public override void OnCloseShopButtonPressed() {
            StoreReceiveDiceAnimations();

            base.OnCloseShopButtonPressed();
        }

        public void OnFadeEpicShopCanvas(bool value) {
            // Every slot's receive animation is toggled together with the canvas fade.
            for(int i = 0; i < diceRewardInstances.Length; ++i) {
                diceRewardInstances[i].ToggleReceiveDiceAnimation(value);
            }
            fadeCanvasGroup.Fade(value);
        }

#endregion
    }
}
