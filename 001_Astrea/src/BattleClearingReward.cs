/*
 * Builds the reward list for a cleared battle by running the base rewards through each active run
 * modifier in turn. Each modifier receives the array returned by the one before it, so the order
 * of the steps here decides how their changes combine.
 */
using Astrea.RunModifiers;
using DG.Tweening;
using UnityEngine;
using Astrea;
using GalreNia.Events;

[CreateAssetMenu(fileName = "BattleClearingReward", menuName = "Data/Rewards/BattleClearingReward", order = 0)]
public class BattleClearingReward : ClearingReward
{
   protected override Reward[] GetRewards()
   {
      // Starts from the serialized rewards array returned by the base class.
      Reward[] modifiedRewards = base.GetRewards(); 
      
      // A null modifier from RunModifiersManager means it is not active for this run and its step
      // is skipped; with none active the base array is returned unchanged.
      OnlySpecificChestRunModifier onlySpecificChestRunModifier = RunModifiersManager.Instance.OnlySpecificChestRunModifier;
      
      if (onlySpecificChestRunModifier != null)
      {
         modifiedRewards = onlySpecificChestRunModifier.GetBattleModifiedRewards(modifiedRewards);
      }

      DiceShortageRunModifier diceShortageRunModifier = RunModifiersManager.Instance.DiceShortageRunModifier;
      
      if (diceShortageRunModifier != null)
      {
         modifiedRewards = diceShortageRunModifier.GetBattleModifiedRewards(modifiedRewards);
      }

      
      
      ScorchedBattlefieldRunModifier scorchedBattlefieldRunModifier = RunModifiersManager.Instance.ScorchedBattlefieldRunModifier;
      
      if (scorchedBattlefieldRunModifier != null)
      {
         modifiedRewards = scorchedBattlefieldRunModifier.GetBattleModifiedRewards(modifiedRewards);
      }
      
      
      
      RestlessJourneyRunModifier restlessJourneyRunModifier = RunModifiersManager.Instance.RestlessJourneyRunModifier;
      
      if (restlessJourneyRunModifier != null)
      {
         modifiedRewards = restlessJourneyRunModifier.GetBattleModifiedRewards(modifiedRewards);
      }
      
      
      
      BlessedPathRunModifier blessedPathRunModifier = RunModifiersManager.Instance.BlessedPathRunModifier;
      
      if (blessedPathRunModifier != null)
      {
         modifiedRewards = blessedPathRunModifier.GetBattleModifiedRewards(modifiedRewards);
      }

      DraftDiceRunModifier draftDiceRunModifier = RunModifiersManager.Instance.DraftDiceRunModifier;

      if (draftDiceRunModifier != null)
      {
         // Draft dice only alters the rewards when this is its chosen pool; otherwise the array
         // passes through untouched.
         if (draftDiceRunModifier.IsTheChosenPool)
         {
            modifiedRewards = draftDiceRunModifier.GetBattleModifiedRewards(modifiedRewards);
         }
         
      }

      return modifiedRewards;
   }
}
