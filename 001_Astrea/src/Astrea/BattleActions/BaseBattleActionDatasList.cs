/*
 * Holds asset lists of base battle action data and finds an entry by a loosely formatted name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "BaseBattleActionDatasList", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Base Battle Action Datas List")]
    public class BaseBattleActionDatasList : ScriptableObject
    {
        [Header("Battle Actions")]
        public List<BaseBattleActionData> baseBattleActionsData = new List<BaseBattleActionData>();
        /// <summary>
        /// Not read by GetBaseBattleActionData.
        /// </summary>
        public List<BaseBattleActionData> baseBattleActionsDataMissingIcon = new List<BaseBattleActionData>();

        /// <summary>
        /// The query loses spaces and every "Action", then is lowercased; entry names only lose
        /// "Action" and are lowercased, so an entry whose name has spaces never matches. "Dune
        /// Surfing Action" becomes "dunesurfing" and matches "DuneSurfingAction". Returns the first
        /// match, or null.
        /// </summary>
        public BaseBattleActionData GetBaseBattleActionData(string baseBattleActionsDataName)
        {
            string formattedBaseBattleActionDataName = baseBattleActionsDataName.Replace(" ", "").Replace("Action", "").ToLower();

            for (int i = 0; i < baseBattleActionsData.Count; i++)
            {
                if (formattedBaseBattleActionDataName == baseBattleActionsData[i].name.Replace("Action", "").ToLower())
                {
                    return baseBattleActionsData[i];
                }
            }

            return null;
        }
    }
}
