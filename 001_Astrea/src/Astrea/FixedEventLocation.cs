using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class for controlling the fixed event location.
    /// </summary>
    [CreateAssetMenu(fileName = "FixedEventLocation", menuName = "Data/Map/Fixed Event Location")]
    public class FixedEventLocation : Location
    {
        #region Inspector fields
        [Header("Events")]
        [SerializeField] private CustomEventSetup customEventSetup;
        #endregion

        #region Properties
        public CustomEventSetup CustomEventSetup => customEventSetup;
        #endregion

        #region Methods
        /// <summary>
        /// Gets the node data of the event location
        /// </summary>
        /// <returns>NodeData</returns>
        public override NodeData GetNodeData()
        {
            // Always the same configured event, with no roll and no repeat tracking.
            return new NodeData()
            {
                NodeEnum = NodeEnum.NOTRANDOMEVENT,
                Event = customEventSetup.name,
            };
        }
        #endregion
    }
}
