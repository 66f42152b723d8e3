using GalreNia.Variables;
using UnityEngine;

namespace GalreNia.Events
{
    /// <summary>
    /// Listens to a FloatReference from GalreNia.Variables instead of a FloatEvent.
    /// </summary>
    public class FloatReferenceListener : GameEventListener<float, FloatReference, UnityFloatEvent>
    {

    }
}
