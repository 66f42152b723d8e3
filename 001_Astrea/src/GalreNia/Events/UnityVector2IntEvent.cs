/*
 * Serializable UnityEvent taking a Vector2Int, so responses are wired in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GalreNia.Events
{
    [Serializable]
    public class UnityVector2IntEvent : UnityEvent<Vector2Int> { }
}
