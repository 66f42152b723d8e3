/*
 * Base for assets that produce a custom name for a battle action, with an optional localization
 * ID.
 */
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public abstract class CustomBattleActionName : ScriptableObject
    {
        [SerializeField]
        private bool enableCustomActionNameID;
        /// <summary>
        /// ShowIf only hides the field in the inspector. CustomActionNameID returns the stored
        /// value whatever the flag says.
        /// </summary>
        [SerializeField]
        [ShowIf("enableCustomActionNameID")]
        private string customActionNameID;
        
        public abstract string GetActionName(BattleAction battleAction);
        
        public string CustomActionNameID => customActionNameID;

    }
}
