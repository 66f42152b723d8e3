/*
 * For starter-tier dice, returns a clone in which every face is replaced by its own random forge
 * face, drawn from shop items the current character can use. Dice of other tiers are returned
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Astrea;
using GalreNia.Extensions;

[CreateAssetMenuAttribute(fileName = "ForgeStarterDiceRewardForgeModifier", menuName = "Data/BattleSceneSetups/Events/EventActions/ForgeStarterDiceRewardForgeModifier", order = 0)]
public class ForgeStarterDiceRewardForgeModifier : DiceRewardForgeModifier
{
    #region Fields
    #region SerializeField
    [SerializeField] private GenericShop genericShop;
    #endregion
    #endregion
    #region Methods
    #region Public
    public override Dice GetModifiedDice(Dice dice)
    {
        if(dice.DiceTier != ReferenceSingleton<AssetsReference>.Instance.StarterDieTier) return dice;
        List<ShopItem> shopItems = ArrayExtensions.DuplicateAsList(genericShop.RandomShopItems);

        // Removes forge rewards locked to a character other than the run's current one.
        shopItems.RemoveAll(item =>
        {
            ForgeDiceReward reward = item.Reward as ForgeDiceReward;
            return (reward.EnableCharacter && reward.Character != ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter);
        });

        // Each call picks a new random item, so faces on one die can differ or repeat. Both the
        // current and New action fields are set, the second action is cleared and KeepChanges is
        // set.
        void ChangeDieFace(ActionFace actionFace)
        {
            ForgeDiceReward randomForgeDiceReward = shopItems.PickRandom().Reward as ForgeDiceReward;

            actionFace.BattleAction = randomForgeDiceReward.DiceFace.BattleAction;
            actionFace.NewBattleAction = randomForgeDiceReward.DiceFace.BattleAction;
            actionFace.ActionValue = randomForgeDiceReward.DiceFace.ActionValue;
            actionFace.NewActionValue = randomForgeDiceReward.DiceFace.ActionValue;
            actionFace.EnableSecondAction = false;
            actionFace.SecondBattleAction = null;
            actionFace.SecondActionValue = 0;
            actionFace.KeepChanges = true;
        }

        Dice modifiedDice = Object.Instantiate(dice);
        // The result of this call is discarded.
        modifiedDice.GetDiceFaces(false);
        // Replaces faces by index across the whole array, so a six-faced die gets six separate
        // picks.
        for (int i = 0; i < modifiedDice.GetDiceFaces(false).Length; i++)
        {
            ChangeDieFace(modifiedDice.GetDiceFaces(false)[i]);
        }
        return modifiedDice;
    }
    #endregion
    #endregion
}
