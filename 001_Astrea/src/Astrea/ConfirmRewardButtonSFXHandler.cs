/*
 * Plays the reward click sound through the shared SFX handler when a reward button is pressed, and
 * stops it when this component is disabled.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

namespace Astrea
{
    public class ConfirmRewardButtonSFXHandler : MonoBehaviour
    {
        [SerializeField] private EventReference rewardsClickSFX;
        private EventInstance eventInstance;

        public void OnRewardButtonPressed(GameObject go)
        {
            ReferenceSingleton<SFXHandler>.Instance.PlayLoopableSFX(ref eventInstance, rewardsClickSFX);
        }

        public void OnDisable()
        {
            // Passes the same eventInstance field that the play call filled by reference.
            ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref eventInstance);
        }
    }
}
