/*
 * Serializable UnityEvent taking a GameObject, so responses are wired in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityGameObjectEvent : UnityEvent<GameObject> { }
}
