/*
 * Builds the opening dice draft for a run in one of three modes chosen per asset, and trims battle
 * rewards while active. Initialize registers the asset and, on a new run, saves that the draft has
 * not happened yet. StartDraftingDice then seeds the random state, empties or trims the player's
 * dice pool, and hands the map a clearing reward to draft from; EndedDraftingDice saves the
 * finished flag. The sealed-pool mode rolls its own temporary dice, while the other two modes
 * offer copies of one dice reward. The draft reads the reliable-eight and only-specific-chest
 * modifiers from the shared RunModifiersManager, so its result depends on whether those are
 * registered first.
 */
using GalreNia.ObjectManagement;
using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "DraftDiceRunModifier", menuName = "Data/RunModifiers/DraftDiceRunModifier", order = 0)]
    public class DraftDiceRunModifier : RunModifier
    {
        /// <summary>
        /// The mode decides which of the fields below the inspector shows and which branch
        /// StartDraftingDice takes.
        /// </summary>
        public enum DraftDiceRunModifierType { TheChosenPool, CustomizedOpening, SealedPool }
        
        
        [Header("Spcecifics")]
        [SerializeField] PlayerDiceInventoryData dicePool;
        [SerializeField] DraftDiceRunModifierType draftDiceRunModifierType;
        public DraftDiceRunModifierType DraftDiceRunModifierTypeEnum => draftDiceRunModifierType;
        public bool IsTheChosenPool => draftDiceRunModifierType == DraftDiceRunModifierType.TheChosenPool;
        bool isSealedPool => draftDiceRunModifierType == DraftDiceRunModifierType.SealedPool;
        public bool IsCustomizedOpening => draftDiceRunModifierType == DraftDiceRunModifierType.CustomizedOpening;
        bool isSealedPoolOrCustomizedOpening => isSealedPool || IsCustomizedOpening;
        [SerializeField, ShowIf(nameof(IsTheChosenPool))] private ClearingReward rewardToChangeOnMap;
        public ClearingReward RewardToChangeOnMap => rewardToChangeOnMap;
        [SerializeField, HideIf(nameof(isSealedPool))] DiceReward diceReward;
        /// <summary>
        /// Shown only for TheChosenPool. Outside boss battles every copy of this reward is stripped
        /// from battle rewards.
        /// </summary>
        [SerializeField, HideIf(nameof(isSealedPoolOrCustomizedOpening))] DiceReward epicDiceReward;
        /// <summary>
        /// Any battle reward matching an entry here is removed by GetBattleModifiedRewards, boss
        /// battle or not.
        /// </summary>
        [SerializeField, HideIf(nameof(isSealedPool))] List<DiceReward> diceRewardsToRemove = new List<DiceReward>();

        [SerializeField, HideIf(nameof(isSealedPool))] ClearingReward draftDiceClearingReward;
        /// <summary>
        /// Sealed-pool only: the clearing reward handed to the map, the source of the random dice,
        /// the temporary inventory that receives them, and the draw and discard pools emptied at
        /// the start.
        /// </summary>
        [SerializeField, ShowIf(nameof(isSealedPool))] ClearingReward sealedPoolClearing;
        [SerializeField, ShowIf(nameof(isSealedPool))] Astrea.DailyRun.DailyRunHandler dailyRunHandler;
        [SerializeField, ShowIf(nameof(isSealedPool))] PlayerDiceInventoryData playerAllDiceTemporary;
        [SerializeField, ShowIf(nameof(isSealedPool))] PlayerDiceInventoryData drawPool;
        [SerializeField, ShowIf(nameof(isSealedPool))] PlayerDiceInventoryData discard;

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.DraftDiceRunModifier = this;
            // The false flag is written only on a new run, so a continued run keeps the drafting
            // state it saved earlier.
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsNewRun)
            {
                ReferenceSingleton<AssetsReference>.Instance.SaveSystem.SaveDiceAlreadyDraftedStartOfTheRun(false);
            }
        }

        public void StartDraftingDice()
        {
            // Each mode resets the counter of the clearing reward it is about to hand out; the
            // sealed pool also empties its draw and discard pools first.
            if (isSealedPool)
            {                
                sealedPoolClearing.ResetRewardsCounter();
                drawPool.ClearAllDices(false);
                discard.ClearAllDices(false);
            }
            else
            {
                draftDiceClearingReward.ResetRewardsCounter();
            }
            // Seeds Unity's random state from the map seed and the current tracker position,
            // before any dice are rolled below.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(ReferenceSingleton<AssetsReference>.Instance.MapHandler.GetSeedWithCurrentMapPlayerTracker());
            // With reliable eight active, the pool is rewritten only on a new run: every die but
            // that modifier's is removed and its count is capped at 8, e.g. 10 copies lose 2. The
            // result is saved at once. On a continued run the pool is left as it is.
            if (ReferenceSingleton<RunModifiersManager>.Instance.ReliableEightRunModifier)
            {
                if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsNewRun)
                {
                    Dice diceAddedToPlayerDraftPool = ReferenceSingleton<RunModifiersManager>.Instance.ReliableEightRunModifier.DiceAddedToPool;
                    dicePool.RemoveAllButDice(diceAddedToPlayerDraftPool);
                    int diceAmount = dicePool.GetDiceAmount(diceAddedToPlayerDraftPool);
                    if (diceAmount > 8)
                    {
                        dicePool.DecreaseDiceAmount(diceAddedToPlayerDraftPool, diceAmount - 8, true);
                    }
                    ReferenceSingleton<AssetsReference>.Instance.SaveSystem.SaveDiceInventory();
                    ReferenceSingleton<AssetsReference>.Instance.SaveSystem.StoreCachedFile();
                }
            }
            else
            {
                // Without reliable eight, the draft starts from an empty pool.
                dicePool.ClearAllDices(false);
            }
            ReferenceSingleton<AssetsReference>.Instance.MapHandler.SetBattleSceneSetupToReward();
            OnlySpecificChestRunModifier onlySpecificChestRunModifier = ReferenceSingleton<RunModifiersManager>.Instance.OnlySpecificChestRunModifier;
            if (isSealedPool)
            {
                playerAllDiceTemporary.ClearAllDices(false);
                for (int i = 0; i < runModifierVariableAmount; i++)
                {
                    // A null tier is passed unless the only-specific-chest modifier is active;
                    // then the first tier of its first clearing reward is used.
                    DiceTier diceTierToUse = null;
                    if (onlySpecificChestRunModifier != null)
                    {
                        diceTierToUse = ((onlySpecificChestRunModifier.DiceClearingReward.Rewards.First() as DiceReward).DiceTiers).First();
                    }
                    Dice randomDice = dailyRunHandler.GetRandomDiceWithRandomChanceOfBeingCharacterDice(diceTierToUse);
                    // Each pass adds one die, so the temporary inventory ends up with
                    // runModifierVariableAmount dice in total, counting repeats.
                    playerAllDiceTemporary.IncreaseDiceAmount(randomDice, 1, false, false, false, default, false);
                }
                ReferenceSingleton<AssetsReference>.Instance.MapHandler.SetClearingReward(sealedPoolClearing, true);
            }
            else
            {
                List<Reward> rewardsToAdd = new List<Reward>();
                // The offered reward is the asset's own dice reward unless the only-specific-chest
                // modifier supplies its first reward instead.
                DiceReward diceRewardToUse = diceReward;
                if (onlySpecificChestRunModifier != null)
                {
                    diceRewardToUse = onlySpecificChestRunModifier.DiceClearingReward.Rewards.First() as DiceReward;
                    
                }
                // The clearing reward gets runModifierVariableAmount copies of the same reward;
                // e.g. 3 gives three identical entries.
                for (int i = 0; i < runModifierVariableAmount; i++)
                {
                    rewardsToAdd.Add(diceRewardToUse);
                }
                draftDiceClearingReward.SetRewards(rewardsToAdd.ToArray());
                ReferenceSingleton<AssetsReference>.Instance.MapHandler.SetClearingReward(draftDiceClearingReward, true);
            }
        }

        /// <summary>
        /// Marks the draft as done in the save, the counterpart of the false flag written by
        /// Initialize on a new run.
        /// </summary>
        public void EndedDraftingDice()
        {            
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.SaveDiceAlreadyDraftedStartOfTheRun(true);            
        }

        /// <summary>
        /// Returns the given array untouched when nothing needs removing, otherwise a filtered
        /// copy. The epic dice reward is dropped only outside boss battles, and entries listed in
        /// diceRewardsToRemove are always dropped. E.g. with Dice listed, [Dice, Epic, Gold] gives
        /// [Gold] in a normal battle and [Epic, Gold] in a boss battle.
        /// </summary>
        public Reward[] GetBattleModifiedRewards(Reward[] nonModifiedRewards)
        {
            List<Reward> rewards = nonModifiedRewards.DuplicateAsList();
            bool rewardsToRemove = false;
            for (int i = 0; i < diceRewardsToRemove.Count; i++)
            {
                if (rewards.Contains(diceRewardsToRemove[i]))
                {
                    rewardsToRemove = true;
                }
            }
            if (!ReferenceSingleton<AssetsReference>.Instance.MapHandler.BossBattle)
            {
                if (rewards.Contains(epicDiceReward))
                {
                    rewardsToRemove = true;
                }
            }
            if (!rewardsToRemove)
            {
                return nonModifiedRewards;
            }
            if (!ReferenceSingleton<AssetsReference>.Instance.MapHandler.BossBattle)
            {
                if (rewards.Contains(epicDiceReward))
                {
                    rewards.RemoveAll(item => item == epicDiceReward);
                }
            }
            rewards.RemoveAll(item => diceRewardsToRemove.Contains(item));
            return rewards.ToArray();
        }
    }
}
