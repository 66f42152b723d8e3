/*
 * Sets the manager's TimeDistortionRunModifier flag during Initialize. Its description comes from
 * a fixed localization key rather than the base description.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "TimeDistortionRunModifier", menuName = "Data/RunModifiers/TimeDistortionRunModifier", order = 0)]
    public class TimeDistortionRunModifier : RunModifier
    {
        #region RunModifier Implementation

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.TimeDistortionRunModifier = true;
        }
        
        public override string GetLocalizedDescription()
        {
            return localizationManager.GetLocalizedString("PerpetualClock_D");
        }

        #endregion
    }
}
