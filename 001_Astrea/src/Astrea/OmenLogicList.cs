/*
 * Asset that finds an omen logic by a human-readable name. The search runs in array order, returns
 * the first match, and returns null when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmenLogicList", menuName = "Data/Battle/Omens System/Omen Logic/Omen Logic List")]
    public class OmenLogicList : ScriptableObject{

        #region Variables

        public OmenLogic[] omenLogics;

        #endregion

        #region Methods
    
        public OmenLogic GetOmenLogic(string omenLogicName)
        {
            for (int i = 0; i < omenLogics.Length; i++)
            {
                // "OmenLogic" is stripped from the asset name, spaces are stripped from the query,
                // and both are compared in lowercase. For example, an asset named
                // "DirectPurifyOmenLogic" matches "Direct Purify", since both become
                // "directpurify".
                if(omenLogics[i].name.Replace("OmenLogic","").ToLower() == omenLogicName.Replace(" ", "").ToLower())
                {
                    return omenLogics[i];
                }
            }
            return null;
        }

        #endregion
    }
}
