/*
 * Base asset for a map event. SetupScene does nothing unless a subclass overrides it.
 * CheckConditionToBeSelected lets the event be picked freely while the condition toggle is off;
 * when the toggle is on, the linked condition asset decides.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class CustomEventSetup : ScriptableObject
    {
        [SerializeField] private bool canInitializeAgain;
        [SerializeField] private bool muteForDebug;
        [SerializeField] private bool enableCustomEventSetupConditionToBeSelected;
        [SerializeField, ShowIf("enableCustomEventSetupConditionToBeSelected")] private CustomEventSetupConditionToBeSelected customEventSetupConditionToBeSelected;

        [Header("v1.3 Update")]
        [SerializeField] public bool NewEvent;

        public bool MuteForDebug { get { return muteForDebug; } }
        public bool CanInitializeAgain { get { return canInitializeAgain; } }

        public virtual void SetupScene() { }
        public bool CheckConditionToBeSelected() { return !enableCustomEventSetupConditionToBeSelected || customEventSetupConditionToBeSelected.CheckConditionToBeSelected(); }
    }
}
