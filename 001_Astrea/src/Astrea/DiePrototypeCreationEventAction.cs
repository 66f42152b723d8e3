/*
 * Event action that sells one fixed die for star shards. The button is enabled only while gold
 * covers dieCost. Pressing it deducts the cost, plays the gain animation into the shared dice pool
 * and marks the die discovered.
 */
using GalreNia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiePrototypeCreationEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/DiePrototypeCreationEventAction", order = 0)]
    public class DiePrototypeCreationEventAction : EventAction
    {
        [SerializeField] private Dice die = default;
        public Dice Die => die;

        [SerializeField] private GainDiceAnimation gainDiceAnimation = default;
        [SerializeField] private int dieCost = default;

        public override void ExecuteAction(EventButton eventButton)
        {
            AssetsReference.Instance.PlayerRunData.ModifyGold(-dieCost);
            // The animation and discovery calls take lists, so the single die is wrapped in one.
            List<Dice> dice = new List<Dice>() { die };
            CoroutineHandler.Instance.Run(gainDiceAnimation.GetRewards(dice, AssetsReference.Instance.DicePool, null, null, false, false));
            AssetsReference.Instance.DicesRewardsListsList.DiceDiscovered(dice, true);
        }

        public override string GetEventButtonResultText(string resultTextID)
        {
            // Builds the localized spend line with the cost, then a localized space, then the
            // result text filled with the die's name decorated by its tier's stars.
            return Smart.Format(LocalizationManager.Instance.GetLocalizedSpendXStarShards(), dieCost) + LocalizationManager.Instance.GetLocalizedSpace() + Smart.Format(GetLocalizedString(resultTextID), die.DiceTier.GetDiceNameWithStars(LocalizationManager.Instance.GetLocalizedString(die.GetNameID())));
        }

        public override void InitializeActionDescriptionPanel(ActionDescriptionPanel actionDescriptionPanel)
        {
            // The description panel previews the die's first face, with an empty text and the
            // player as owner.
            actionDescriptionPanel.Initialize(die.GetDiceFaces(false).First(), "", diceOwnerEnum: DiceOwnerEnum.PLAYER);
        }

        public override bool IsEventButtonEnabled()
        {
            return AssetsReference.Instance.PlayerRunData.CurrentGold >= dieCost;
        }
    }
}
