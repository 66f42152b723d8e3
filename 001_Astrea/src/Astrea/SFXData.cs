/*
 * Holds two FMOD event references, for receiving purify and receiving corruption, set in the
 * inspector and exposed read-only to whatever plays those sounds.
 */
using FMODUnity;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// This stores SFX data
    /// </summary>
    public class SFXData : ScriptableObject
    {
        [Header("Common SFX")]
        [SerializeField] private EventReference receivingPurify;
        [SerializeField] private EventReference receivingCorruption;

        public EventReference ReceivingPurify
                    => receivingPurify;

        public EventReference ReceivingCorruption
            => receivingCorruption;
    }
}
