/*
 * Base asset whose over-corruption sound hook does nothing unless a subclass overrides it.
 */
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea {
    public class CustomEnemySFXData : ScriptableObject {
        public virtual void PlayCustomOverCorruptionSFX() {
        }
    }
}
