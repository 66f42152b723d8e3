/*
 * Base asset for switchable setups; subclasses define Activate and Deactivate, and both can be
 * clicked in the inspector.
 */
using NaughtyAttributes;
using UnityEngine;
namespace GalreNia.Platforms
{
    public abstract class Configuration : ScriptableObject
    {
        [Button]
        public abstract void Activate();
        [Button]
        public abstract void Deactivate();
    }
}
