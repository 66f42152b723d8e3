/*
 * Base for target kinds, with two hooks called in order: fill the input manager's target lists,
 * then adjust the selection.
 */
using UnityEngine;

namespace Astrea
{
    public class TargetEnum : ScriptableObject
    {
        /// <summary>
        /// The input manager is fetched from ReferenceSingleton on every access rather than stored.
        /// </summary>
        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        public virtual void PopulateTargetInstanceLists() 
        {
        }
        public virtual void AfterPopulateTargetInstanceLists()
        {

        }
    }
}
