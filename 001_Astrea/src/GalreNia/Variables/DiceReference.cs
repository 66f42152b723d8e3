/*
 * Asset slot holding one Dice, readable and writable through its public field or through Set and
 * Clear.
 */
using UnityEngine;
using Astrea;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Dice Reference")]
    public class DiceReference : ScriptableObject
    {
        #region Variable
        public Dice value;
        #endregion
         public void Set(Dice v)
        {
            value = v;
        }
        public void Clear(){
            value=null;
        }
        
    }
}
