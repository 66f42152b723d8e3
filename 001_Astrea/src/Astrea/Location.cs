using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class for controlling the location of astrea zones.
    /// </summary>
    public class Location : ScriptableObject
    {        
        #region Methods
        #region Public Methods
        /// <summary>
        /// Gets the node data of the location
        /// </summary>
        /// <returns>NodeData</returns>
        public virtual NodeData GetNodeData()
        {
            // The base location yields no node; callers must handle null.
            return null;
        }
        #endregion
        #endregion
    }
}
