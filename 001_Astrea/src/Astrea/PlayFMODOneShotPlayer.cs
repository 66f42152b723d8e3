/*
 * Plays the configured FMOD event as a one-shot at the world origin; PlayReverse does nothing.
 */
using UnityEngine;

namespace Astrea
{
    public class PlayFMODOneShotPlayer: MonoBehaviour, IPlayableComponent
    {
        [SerializeField]
        private FMODUnity.EventReference sfxToPlay;

        public void Play()
        {
            FMODUnity.RuntimeManager.PlayOneShot(sfxToPlay, Vector3.zero);
        }

        public void PlayReverse()
        {
        }
    }    
}
