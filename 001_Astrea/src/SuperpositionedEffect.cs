/*
 * Rewrites a die's faces so that every Corrupt or Purify action, first or second, becomes the
 * Confuse action of the matching name from the battle actions list. Every face also has its
 * modified value copied into the base value and its modifier set to 0, converted or not. The same
 * Dice object is changed in place and returned.
 */
using System;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "SuperpositionedEffect",
    menuName = "Data/Battle/Effects/Enemy/Superpositioned Effect")]
public class SuperpositionedEffect : Effect
{
    [Header("Battle Action List")]
    [SerializeField] BattleActionsList battleActionsList;

    public Dice ConvertCorruptPurifyIntoConfuseAction(Dice dice)
    {
        for (int i = 0; i < dice.GetDiceFaces(false).Length; i++)
        {
            BattleAction battleAction = dice.GetDiceFaces(false)[i].BattleAction;

            if (battleAction is CorruptAction || battleAction is PurifyAction)
            {
                battleAction = GetConvertedBattleAction(battleAction);
            }

            dice.GetDiceFaces(false)[i].BattleAction = battleAction;
            // This runs for every face: if ModifiedActionValue reads 3, ActionValue becomes 3 and
            // the modifier 0, so the bonus is not applied twice.
            dice.GetDiceFaces(false)[i].ActionValue = dice.GetDiceFaces(false)[i].ModifiedActionValue;
            dice.GetDiceFaces(false)[i].ActionValueModifier = 0;

            // The second action is converted and baked in the same way, but only when it is
            // enabled.
            if (dice.GetDiceFaces(false)[i].EnableSecondAction)
            {
                BattleAction secondBattleAction = dice.GetDiceFaces(false)[i].SecondBattleAction;

                if (secondBattleAction is CorruptAction || secondBattleAction is PurifyAction)
                {
                    secondBattleAction = GetConvertedBattleAction(secondBattleAction);
                }

                dice.GetDiceFaces(false)[i].SecondBattleAction = secondBattleAction;
                dice.GetDiceFaces(false)[i].SecondActionValue = dice.GetDiceFaces(false)[i].SecondModifiedActionValue;
                dice.GetDiceFaces(false)[i].SecondActionValueModifier = 0;
            }
        }

        return dice;
    }

    BattleAction GetConvertedBattleAction(BattleAction battleAction)
    {
        // __WARNING__ this depends on how the battle actions are named
        string newBattleActionName = "";
        // The prefix is stripped first so its own "Corrupt" is not replaced. Example:
        // CorruptionSourcePurify2 becomes Purify2, then Confuse2, then CorruptionSourceConfuse2.
        if (battleAction.name.Contains("CorruptionSource"))
        {
            // Remove CorruptionSource
            newBattleActionName = battleAction.name.Replace("CorruptionSource", "");

            // Can be Corrupt or Purify, so remove
            if (newBattleActionName.Contains("Corrupt"))
            {
                newBattleActionName = newBattleActionName.Replace("Corrupt", "Confuse");
            }
            else
            {
                newBattleActionName = newBattleActionName.Replace("Purify", "Confuse");
            }

            // Add again
            newBattleActionName = "CorruptionSource" + newBattleActionName;
        }
        else if (battleAction.name.Contains("Corrupt"))
        {
            // Replace changes every occurrence, e.g. Corrupt3 becomes Confuse3.
            newBattleActionName = battleAction.name.Replace("Corrupt", "Confuse");
        }
        else
        {
            newBattleActionName = battleAction.name.Replace("Purify", "Confuse");
        }

        // The result is whatever the list returns for the built name, so a name missing from the
        // list gives no matching action.
        return battleActionsList.GetBattleAction(newBattleActionName);
    }
}
