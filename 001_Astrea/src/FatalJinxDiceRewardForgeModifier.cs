/*
 * For dice of the configured risky tier, returns a clone whose last face becomes the dissolve-life
 * action with value -2. Dice of any other tier are returned as they are.
 */
using System.Linq;
using UnityEngine;
using NaughtyAttributes;
using Astrea;
using Astrea.BattleActions;
using GalreNia.Extensions;

[CreateAssetMenu(fileName = "FatalJinxDiceRewardForgeModifier", menuName = "Data/RunModifiers/FatalJinxDiceRewardForgeModifier", order = 0)]
public class FatalJinxDiceRewardForgeModifier : DiceRewardForgeModifier
{
    #region Fields
    #region SerializeField
    [SerializeField] private DiceTier riskyDiceTier;
    [SerializeField] private LoseHeartAction dissolveLifeAction;
    #endregion
    #endregion
    #region Methods
    #region Public
    public override Dice GetModifiedDice(Dice dice)
    {
        // Sets both the current and New action fields, clears the second action and marks the face
        // to keep its changes.
        void ChangeDieFace(ActionFace actionFace)
        {
            actionFace.BattleAction = dissolveLifeAction;
            actionFace.NewBattleAction = dissolveLifeAction;
            actionFace.ActionValue = -2;
            actionFace.NewActionValue = -2;
            actionFace.EnableSecondAction = false;
            actionFace.SecondBattleAction = null;
            actionFace.SecondActionValue = 0;
            actionFace.KeepChanges = true;
        }

        // The tier is compared by reference against the serialized risky tier asset.
        if (dice.DiceTier == riskyDiceTier)
        {
            Dice modifiedDice = Object.Instantiate(dice);
            // Last() takes the final element of the faces array, so only that one face changes.
            ChangeDieFace(modifiedDice.GetDiceFaces(false).Last());
            return modifiedDice;
        }
        else return dice;
    }
    #endregion
    #endregion
}
