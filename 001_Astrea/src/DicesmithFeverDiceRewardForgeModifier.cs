/*
 * Run modifier that returns a clone of a die whose last face not using the dissolve-life action
 * takes the action and value of a random forge face from the shop. The pool is limited to rewards
 * usable by the run's current character. If every face uses that action, the original die comes
 * back untouched.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Astrea;
using Astrea.BattleActions;
using GalreNia.Extensions;

[CreateAssetMenu(fileName = "DicesmithFeverDiceRewardForgeModifier", menuName = "Data/RunModifiers/DicesmithFeverDiceRewardForgeModifier", order = 0)]
public class DicesmithFeverDiceRewardForgeModifier : DiceRewardForgeModifier
{
    #region Fields
    #region SerializeField
    [SerializeField] private GenericShop genericShop;
    [SerializeField] private LoseHeartAction dissolveLifeAction;
    #endregion
    #endregion
    #region Methods
    #region Public
    public override Dice GetModifiedDice(Dice dice)
    {
        List<ShopItem> shopItems = ArrayExtensions.DuplicateAsList(genericShop.RandomShopItems);

        // Drops forge rewards that are locked to a character other than the one playing this run.
        shopItems.RemoveAll(item =>
        {
            ForgeDiceReward reward = item.Reward as ForgeDiceReward;
            return (reward.EnableCharacter && reward.Character != ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter);
        });

        // Writes the picked face into both the current and New action fields, clears any second
        // action and marks the face to keep its changes.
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

        // Object.Instantiate clones the die asset, so the source die is not edited.
        Dice modifiedDice = Object.Instantiate(dice);

        int count = -1;
        // Scans from the last face backward. On six faces, if face 5 is dissolve-life and face 4
        // is not, count becomes 4.
        for (int i = modifiedDice.GetDiceFaces(false).Length - 1; i >= 0; i--)
        {
            if(modifiedDice.GetDiceFaces(false)[i].BattleAction != dissolveLifeAction)
            {
                count = i;
                break;
            }

        }
        
        // A count of -1 means every face is dissolve-life, so the unused clone is dropped and the
        // input die is returned.
        if (count != -1)
        {
            ChangeDieFace(modifiedDice.GetDiceFaces(false)[count]);
            return modifiedDice;
        }
        else return dice;
    }
    #endregion
    #endregion
}
