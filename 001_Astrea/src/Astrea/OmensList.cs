/*
 * Holds the omen data list for an optional character and finds entries by name. A lookup first
 * maps a renamed name to its current name through a fixed dictionary. It then compares names after
 * removing spaces, lowercasing, and dropping the word "omendata". As a result, older names and
 * differences in spacing or case still resolve to the same asset.
 */
using UnityEngine;
using NaughtyAttributes;
using System.Collections.Generic;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OmensList", menuName = "Data/Battle/Omens System/Omen Data/Omens List")]
    public class OmensList : ScriptableObject
    {
        [Header("Character")]
        [SerializeField] bool enableCharacter = true;
        [SerializeField][ShowIf("enableCharacter")] Character character;
        
        [Header("Omen Datas")]
        [SerializeField] List<OmenData> omenDatas = new List<OmenData>();
        /// <summary>
        /// Each old name maps to a current name. Only one mapping step is applied, so a name that
        /// is itself a target is not mapped again.
        /// </summary>
        Dictionary<string, string> blessingsChangedPostReleaseDictionary = new Dictionary<string, string>()
        {
            {"BehenianChakramOmenData","BehenianHourglassOmenData"},
            {"VacuumsWingsOmenData","VacuumWingsOmenData"},
            {"VacuumsWings","VacuumWings"},
            {"HeveliusAstrarium", "LacertianScepter"},
            {"AustraAstrarium", "ApianLamp"},
            {"SothisAstrarium", "BehenianHourglass"},
            {"OrionAstrarium", "AquarianOrbs"},
            {"IluminatingCompassOmenData","IlluminatingCompassOmenData"},
            {"TaintedKhepreshOmenData","RegalKhepreshOmenData"},
            {"ContemplationSarcophogusOmenData","ContemplationSarcophagusOmenData"}, 
        };
        
        public Character Character => character;
        public List<OmenData> OmenDatas => omenDatas;

        public string GetBlessingNameFixedPostRelease(string omenName)
        {
            if (blessingsChangedPostReleaseDictionary.ContainsKey(omenName))
            {
                omenName = blessingsChangedPostReleaseDictionary[omenName];
            }
            return omenName;
        }
        
        /// <summary>
        /// This is a linear scan that returns the first match, or null if none matches. For
        /// example, "VacuumsWings" maps to "VacuumWings", which normalizes to "vacuumwings". That
        /// matches an asset named "VacuumWingsOmenData".
        /// </summary>
        public OmenData GetOmenData(string omenName)
        {
            omenName = GetBlessingNameFixedPostRelease(omenName);
            var omenNameFormatedToCompare = GetOmenNameFormatedToCompare(omenName);
            for (int i = 0; i < omenDatas.Count; i++)
            {
                if (omenNameFormatedToCompare == GetOmenNameFormatedToCompare(omenDatas[i].name))
                {
                    return omenDatas[i];
                }
            }
            return null;
        }

        public string GetOmenNameFormatedToCompare(string omenName)
        {
            // "omendata" is removed after lowercasing, so any casing of it matches. Replace
            // removes every occurrence, not only a trailing one. A null name throws here.
            return omenName.Replace(" ", "").ToLower().Replace("omendata", "");
        }
    }
}
