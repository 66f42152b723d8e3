/*
 * Picks the antiquarian shop's dialogue for a pressed item. It shows a confirm dialogue with a
 * visible confirm button when the run's gold covers the item's cost, and a no-money dialogue
 * otherwise. It hides the box when the purchase is confirmed or the shop is closed.
 */
using GalreNia.TunerLibrary;
using UnityEngine;

namespace Astrea
{
    public class DialogueAntiquarianShopUI : MonoBehaviour
    {
        [Header("Dialogues")]
        [SerializeField]
        private DialogueData antiquarianShopUIConfirmDialogueData;

        [SerializeField]
        private DialogueData antiquarianShopUINoMoneyDialogueData;

        [Header("Components")]
        [SerializeField]
        private UnitDialogue unitDialogue;

        [SerializeField]
        private GameObject confirmButtonHolder;

        #region InheritedMethods

        /// <summary>
        /// The GameObject passed in must carry a ShopItemInstance, whose cost is compared with the
        /// run's current gold.
        /// </summary>
        public void OnShopItemInstanceRewardButtonPressed(GameObject gameObject)
        {
            var shopItemInstance = gameObject.GetComponent<ShopItemInstance>();
            // The check is inclusive: with 10 gold, an item costing 10 counts as affordable.
            var canAfford = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentGold >= shopItemInstance.GetCost();

            unitDialogue.Initialize(canAfford ? antiquarianShopUIConfirmDialogueData : antiquarianShopUINoMoneyDialogueData);

            // Alignment is set on every press so it follows whichever dialogue was chosen:
            // centered for confirm, left for no money.
            unitDialogue.DialogueBoxGameObject.DialogueText.alignment
                = canAfford ? TMPro.TextAlignmentOptions.Center : TMPro.TextAlignmentOptions.Left;

            // hide confirm button when not enough money
            confirmButtonHolder.SetActive(canAfford);

            //only show random dialogue after user confirm the purchase
            unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.DIALOGUE, !canAfford);
        }

        public void OnConfirmRewardButtonPressed()
        {
            unitDialogue.HideDialogueBox();
        }

        public void OnCloseShopButtonPressed()
        {
            unitDialogue.HideDialogueBox();
        }

        #endregion InheritedMethods
    }
}
