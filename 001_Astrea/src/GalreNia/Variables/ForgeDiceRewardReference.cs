/*
 * Asset slot holding one ForgeDiceReward, set and cleared through methods and read through Value.
 */
using UnityEngine;
using Astrea;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/ForgeDiceReward Reference")]
    public class ForgeDiceRewardReference : ScriptableObject
    {
        #region Variable
        /// <summary>
        /// Private and not marked SerializeField, so Unity does not store it; the value lives only
        /// in memory between Set and Clear.
        /// </summary>
        [Header("Forge Dice Reward")]
        ForgeDiceReward value;
        public ForgeDiceReward Value { get => value; }
        #endregion
        public void Set(ForgeDiceReward v)
        {
            value = v;
        }
        public void Clear(){
            value=null;
        }
        
    }
}
