/*
 * Zoomable entry for a run modifier. Initialize stores the modifier. Opening the description panel
 * fills the panel from it, first applying the configured position overrides when positionOverride
 * is set.
 */
using Astrea.RunModifiers;
using UnityEngine;

namespace Astrea {
    public class RunModifierZoomableInstance : ZoomableInstance {
#region Action Description Panel

        [Header("Action Description Panel Positioning")]
        [SerializeField] private bool positionOverride;
        [SerializeField, NaughtyAttributes.ShowIf("positionOverride")] private TransformPositionOverride[] transformPositionOverrides;

#endregion

        private RunModifier runModifier;

        /// <summary>
        /// Must run before InitializeActionDescriptionPanel, which passes the stored modifier to
        /// the panel.
        /// </summary>
        public void Initialize(RunModifier runModifier) {
            this.runModifier = runModifier;
        }

        public override void InitializeActionDescriptionPanel() {
            if(positionOverride) {
                actionDescriptionPanel.OverridePositions(transformPositionOverrides);
            }
            actionDescriptionPanel.InitializeRunModifier(runModifier);
        }
    }
}
