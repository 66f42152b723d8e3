/*
 * Looks up a score-XP item asset by name, so entries saved by name can be turned back into asset
 * references.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ScoreXPItemDataList", menuName = "Data/ScoreXP/ScoreXPItemDataList")]
    public class ScoreXPItemDataList : ScriptableObject
    {
        [SerializeField] private List<ScoreXPItemData> scoreXPItemDatas = new List<ScoreXPItemData>();

        public ScoreXPItemData GetScoreXPItemData(string scoreXPItemDataName)
        {
            // Spaces are removed from the search string but not from the asset names, so "Star
            // Shards" matches an asset named StarShards, while an asset whose name contains spaces
            // never matches. No match returns null.
            string stringToFind = scoreXPItemDataName.Replace(" ", "").ToLower();

            for(int i = 0; i < scoreXPItemDatas.Count; i++)
            {
                if(stringToFind == scoreXPItemDatas[i].name.ToLower())
                {
                    return scoreXPItemDatas[i];
                }
            }

            return null;
        }
    }
}
