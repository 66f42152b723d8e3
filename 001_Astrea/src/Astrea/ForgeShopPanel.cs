/*
 * Runs the forge shop screen, which offers dice faces drawn from the shop's random items. Items
 * are split into three tiers by raw cost. The offer takes three faces from the top tier and one
 * each from the other two. Character-bound items are kept only for the current character, with at
 * most one in the top tier. Draws restore and save currentRandomState, and each shuffle excludes
 * the previous offer. Reopening keeps the offer, and closing also switches the particle emission
 * off.
 */
using GalreNia.CanvasGroups;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea {
    public class ForgeShopPanel : ShopPanel {
#region Forge Shop Components

        [Header("Forge Shop Components")]
        [SerializeField] private DiceFaceInstance2DForgeShop[] diceFaceInstance2DForgeShops;
        [SerializeField] private ParticleEmissionController particleEmissionController;

#endregion
#region Public

        public DiceFaceInstance2DForgeShop[] DiceFaceInstance2DForgeShops { get { return diceFaceInstance2DForgeShops; } }
#endregion

        /// <summary>
        /// Tier prices must match the items' RawCost values exactly, because tiers are selected by
        /// equality, not by range.
        /// </summary>
        private int forgeActionTierOnePrice = 50;
        private int forgeActionTierOneAmount = 1;
        private int forgeActionTierTwoPrice = 150;
        private int forgeActionTierTwoAmount = 1;
        private int forgeActionTierThreePrice = 200;
        private int forgeActionNeutralTierThreeAmount = 3;
        private int forgeActionCharacterSpecificTierThreeMaximumAmount = 1;
        /// <summary>
        /// Holds the current offer so the next shuffle can exclude it. It is cleared on first
        /// setup, so the first draw excludes nothing.
        /// </summary>
        private List<ShopItem> justShuffledForgeDiceRewards = new List<ShopItem>();
#region Func

        public override void Initialize(GenericShop genericShop) {
            // Reopening only rebinds the joystick and fades in, keeping the faces already drawn.
            if(initialized) {
                InitializeJoystick();
                this.fadeCanvasGroup.Fade(true);
                return;
            }

            base.Initialize(genericShop);
            this.justShuffledForgeDiceRewards.Clear();
            PopulateForgeShopItems();
            this.particleEmissionController.SetActive(true);
            InitializeJoystick();
        }

        private void InitializeJoystick() {
            this.inputManager.InitializeForgeShopJoystickInput(this);
        }

        private void PopulateForgeShopItems() {
            UnityEngine.Random.state = this.currentRandomState;
            var _randomShopItems = genericShop.RandomShopItems.DuplicateAsList();
            _randomShopItems.RemoveAll(i => justShuffledForgeDiceRewards.Contains(i));
            var _randomTierOneForgeShopItems = _randomShopItems.Duplicate();
            // Every item must carry a ForgeDiceReward, because these filters dereference the cast
            // result.
            _randomTierOneForgeShopItems.RemoveAll(item => {
                var _forgeReward = item.Reward as Astrea.ForgeDiceReward;
                var _enableItem = false;
                // _enableItem marks an item bound to another character. Such items are dropped
                // from every tier, along with items whose price does not match.
                if(_forgeReward.EnableCharacter && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter != _forgeReward.Character) {
                    _enableItem = true;
                }
                return item.RawCost != forgeActionTierOnePrice || _enableItem; });
            var _randomTierTwoForgeShopItems = _randomShopItems.Duplicate();
            _randomTierTwoForgeShopItems.RemoveAll(item => {
                var _forgeReward = item.Reward as Astrea.ForgeDiceReward;
                var _enableItem = false;
                if(_forgeReward.EnableCharacter && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter != _forgeReward.Character) {
                    _enableItem = true;
                }
                return item.RawCost != forgeActionTierTwoPrice || _enableItem; });
            var _randomTierThreeForgeShopItems = _randomShopItems.Duplicate();
            _randomTierThreeForgeShopItems.RemoveAll(item => {
                var _forgeReward = item.Reward as Astrea.ForgeDiceReward;
                var _enableItem = false;
                if(_forgeReward.EnableCharacter && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter != _forgeReward.Character) {
                    _enableItem = true;
                }
                return item.RawCost != forgeActionTierThreePrice || _enableItem; });
            // Draws three top-tier candidates before the limit on character-bound faces is
            // applied.
            var _shuffledArray = _randomTierThreeForgeShopItems.PopRandom(forgeActionNeutralTierThreeAmount);

            var _characterSpecificForgeDiceCheckLimit = 0;
            // Walking backwards lets RemoveAt run without skipping entries. Example: with A bound,
            // B neutral and C bound, C brings the count to 1 and is kept, B is skipped, and A
            // brings the count to 2, so it is removed and the count drops back to 1, leaving C and
            // B.
            for(int i = _shuffledArray.Count - 1; i >= 0; --i) {
                if((_shuffledArray[i].Reward as Astrea.ForgeDiceReward).EnableCharacter) {
                    ++_characterSpecificForgeDiceCheckLimit;
                    if(_characterSpecificForgeDiceCheckLimit > forgeActionCharacterSpecificTierThreeMaximumAmount) {
                        _shuffledArray.RemoveAt(i);
                        --_characterSpecificForgeDiceCheckLimit;
                    }
                }
            }
            // The refill draws only from neutral top-tier items, so it adds no further
            // character-bound face.
            if(_shuffledArray.Count < forgeActionNeutralTierThreeAmount) {
                _randomTierThreeForgeShopItems.RemoveAll(i => (i.Reward as Astrea.ForgeDiceReward).EnableCharacter);
                _shuffledArray.AddRange(_randomTierThreeForgeShopItems.PopRandom(forgeActionNeutralTierThreeAmount - _shuffledArray.Count));
            }

            // _jointList is the same list object as _shuffledArray, so the offer is ordered top
            // tier first, then tier two, then tier one.
            var _jointList = _shuffledArray;
            _jointList.AddRange(_randomTierTwoForgeShopItems.PickRandom(forgeActionTierTwoAmount));
            _jointList.AddRange(_randomTierOneForgeShopItems.PickRandom(forgeActionTierOneAmount));
            this.justShuffledForgeDiceRewards.Clear();
            this.justShuffledForgeDiceRewards.AddRange(_jointList);
            // The slot array needs at least as many entries as the offer, which holds up to five
            // faces with the current amounts.
            for(int i = 0; i < _jointList.Count; ++i) {
                this.diceFaceInstance2DForgeShops[i].GetComponent<ShopItemInstance>().Initialize(_jointList[i]);
                var _forgeReward = _jointList[i].Reward as Astrea.ForgeDiceReward;
                this.diceFaceInstance2DForgeShops[i].InitializeShop(_forgeReward.DiceFace);
            }
            this.currentRandomState = UnityEngine.Random.state;
        }

        public override void OnCloseShopButtonPressed() {
            this.particleEmissionController.SetActive(false);
            base.OnCloseShopButtonPressed();
        }

        public override void OnShuffleShopItemTriggered() {
            PopulateForgeShopItems();
        }
#endregion
    }
}
