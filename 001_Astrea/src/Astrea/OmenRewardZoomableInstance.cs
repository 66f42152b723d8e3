/*
 * Prepares the description panel for an omen slot: it applies this slot's position overrides, then
 * lets the slot's OmenData initialize, and finally initializes the panel from that omen.
 */
using UI;
using UnityEngine;

namespace Astrea
{
    public class OmenRewardZoomableInstance : ZoomableInstance
    {
        [Header("Action Description Panel Positioning")]
        [SerializeField] private TransformPositionOverride[] transformPositionOverrides;
        
        [Header("Components")]
        [SerializeField] private OmenRewardInstance omenRewardInstance;

        public override void InitializeActionDescriptionPanel()
        {
            actionDescriptionPanel.OverridePositions(transformPositionOverrides);
            omenRewardInstance.OmenData.InitializeActionDescriptionPanel();
            actionDescriptionPanel.InitializeOmenRewardInstance(omenRewardInstance.OmenData);
        }
    }
}
