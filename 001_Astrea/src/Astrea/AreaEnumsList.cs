/*
 * A list asset of AreaEnum entries, searched by name through GetAreaEnum.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class for controlling the list of AreaEnums/AreaZones.
    /// </summary>
    [CreateAssetMenu(fileName = "AreaEnumsList",menuName = "Enums/Area Enums List")]
    public class AreaEnumsList : ScriptableObject
    {
        #region Inspector fields
        [Header("Areas")]
        [SerializeField] private AreaEnum[] areaEnumsList;
        #endregion

        #region Properties
        public AreaEnum[] AreaEnums => areaEnumsList;
        #endregion

        #region Methods
        public List<AreaEnum> GetAreaEnum(string areaEnumName)
        {
            List<AreaEnum> maps = new List<AreaEnum>();

            for(int i = 0; i < areaEnumsList.Length; i++)
            {
                // Spaces are removed from the query only, not from the stored AreaString, so "Dark
                // Forest" matches a stored "DarkForest". The comparison is case-sensitive. Every
                // matching entry is returned; if none match, the list is empty.
                if(areaEnumsList[i].AreaString == areaEnumName.Replace(" ",""))
                {
                    maps.Add(areaEnumsList[i]);
                }
            }

            return maps;
        }
        #endregion
    }
}
