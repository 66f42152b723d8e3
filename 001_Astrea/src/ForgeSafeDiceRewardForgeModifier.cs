/*
 * For safe-tier dice, returns a clone with one face replaced by a random forge face. The
 * candidates are shop items with a raw cost of exactly 200 that the current character can use. The
 * replaced face is index 4 when the run modifiers manager holds a Dicesmith Fever modifier, and
 * index 5 otherwise. Dice of other tiers pass through unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Astrea;
using GalreNia.Extensions;

[CreateAssetMenu(fileName = "ForgeSafeDiceRewardForgeModifier", menuName = "Data/Battle/Omens System/Omen Data/Any/ForgeSafeDiceRewardForgeModifier", order = 0)]
public class ForgeSafeDiceRewardForgeModifier : DiceRewardForgeModifier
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
        if (dice.DiceTier != ReferenceSingleton<AssetsReference>.Instance.SafeDieTier) return dice;
        List<ShopItem> shopItems = ArrayExtensions.DuplicateAsList(genericShop.RandomShopItems);

        // An item is kept only if its raw cost is 200 and it is not locked to another character.
        shopItems.RemoveAll(item =>
        {
            ForgeDiceReward reward = item.Reward as ForgeDiceReward;
            return item.RawCost != 200 || (reward.EnableCharacter && reward.Character != ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter);
        });

        // Copies the picked action and value into both the current and New fields, clears the
        // second action and sets KeepChanges.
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

        Dice dieToModify = Object.Instantiate(dice);
        // The result of this call is discarded.
        dieToModify.GetDiceFaces(false);
        // With Dicesmith Fever present the fifth face (index 4) is chosen, otherwise the sixth
        // (index 5). The die therefore needs at least six faces.
        int count = ReferenceSingleton<Astrea.RunModifiers.RunModifiersManager>.Instance.DicesmithFeverDiceRewardForgeModifier != null ? 4 : 5;
        ChangeDieFace(dieToModify.GetDiceFaces(false)[count]);
        return dieToModify;
    }
    #endregion
    #endregion
}
