using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// One die card of the dice reward panel, the epic shop or the main menu preview: the card
    /// texts and faces come from DicePreview, and the 3D die received is spawned over it.
    /// </summary>
    public class DiceRewardInstance : DicePreview
    {
        [Header("Dice Reward")]
        [SerializeField] private DiceTier diceTier;

        [Header("Shop")]
        [SerializeField] private ShopItemInstance shopItemInstance;

        private Dice dice;
        private bool dicePicked;

        public Dice Dice => dice;
        public bool DicePicked => dicePicked;
        public ShopItemInstance ShopItemInstance => shopItemInstance;

        public DiceTier GetDiceTier() => diceTier;

        /// <summary>
        /// A card that is filled again drops the 3D die of its previous offer first.
        /// </summary>
        public override void Populate(Dice dice, bool diceReward = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            base.Populate(dice, diceReward, compendiumItemState);

            this.dice = dice;
            dicePicked = false;

            StoreReceiveDiceAnimation();
            Spawn3DDice(dice, false, compendiumItemState);
        }

        public void SpawnDice()
        {
            if (dice != null && !dice3DSpawned)
            {
                Spawn3DDice(dice);
            }
        }

        public void StoreReceiveDiceAnimation()
        {
            StoreDice3DSpawned();
        }

        public void ToggleReceiveDiceAnimation(bool value)
        {
            if (dice3DSpawned)
            {
                dice3DInstance.SetActive(value);
            }
        }

        public void DiceChosen()
        {
            dicePicked = true;
            StoreReceiveDiceAnimation();
        }
    }
}
