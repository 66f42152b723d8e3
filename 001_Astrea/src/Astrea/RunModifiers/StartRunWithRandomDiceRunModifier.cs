/*
 * When a new run begins, empties the configured dice pool and asks the daily-run handler to add
 * runModifierVariableAmount random dice. A tier is given only when enableDiceTier is set. The dice
 * inventory is then saved and the cached save file stored.
 */
using NaughtyAttributes;
using UnityEngine;
using Doozy.Runtime.Common.Utils;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "StartRunWithRandomDiceRunModifier",
        menuName = "Data/RunModifiers/StartRunWithRandomDiceRunModifier",
        order = 0)]
    public class StartRunWithRandomDiceRunModifier : RunModifier
    {
        [Header("Spcecifics")] [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private bool enableDiceTier;
        /// <summary>
        /// Shown in the inspector only while enableDiceTier is ticked.
        /// </summary>
        [SerializeField] [ShowIf("enableDiceTier")] private DiceTier diceTier;

        #region RunMdifier Implementation
        
        public override void InitializeNewRun()
        {
            dicePool.ClearAllDices();
            // With enableDiceTier off, null is passed instead of a tier.
            ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.AddRandomDiceToDicePool(runModifierVariableAmount, enableDiceTier ? diceTier : null);
            
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.SaveDiceInventory();
            
            ReferenceSingleton<AssetsReference>.Instance.SaveSystem.StoreCachedFile();
        }

        #endregion
    }
}
