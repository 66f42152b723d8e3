/*
 * Serializable pair of an override kind and a Transform, which can be set in the inspector.
 */
using System;
using UnityEngine;

namespace Astrea
{
    [Serializable]
    public class TransformPositionOverride
    {
        public PositionOverrideType positionOverrideType;
        public Transform positionOverrideTransform;
    }
}
