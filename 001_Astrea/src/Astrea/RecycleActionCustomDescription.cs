/*
 * Formats the recycle action's description with fixed arguments 1 and 2. In battle it adds a
 * second line that previews how many energy levels the recycling gives.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RecycleActionCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/RecycleActionCustomDescription")]
    public class RecycleActionCustomDescription : CustomBattleActionDescription
    {
        private const string recyclePreviewID = "RecyclePreview";
        
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            string recyclePreview = "";
            // The preview line is added only on the battle scene and only while the game state is
            // not PlayerUnlockablesState. In every other case recyclePreview stays empty.
            if (isOnBattleScene && ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.PlayerUnlockablesState)
            {
                // Counts the recycle about to happen as well, then halves and rounds down. A count
                // of 0 gives 0, 1 gives 1, 2 gives 1, and 3 gives 2.
                int energyLevelGained = Mathf.FloorToInt((ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.RecycledSentinelAmount + 1) / 2f);
                recyclePreview = "\n" + Smart.Format(
                    localizationManager.GetLocalizedString(recyclePreviewID),
                    energyLevelGained
                );
            }
            // Placeholders {0} and {1} of the raw description always get 1 and 2, whatever
            // amountModified holds.
            return Smart.Format(GetRawLocalizedDescription(battleAction), 1, 2) + recyclePreview;
        }
    }
}
