/*
 * Inspector-set entry pairing a battle action with an optional fixed value, which the inspector
 * shows only when EnableFixedActionValue is on.
 */
using NaughtyAttributes;
using System;
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [Serializable]
    public class ActionFaceForDescription
    {
        public BattleAction BattleAction;

        public bool EnableFixedActionValue;
        [ShowIf("EnableFixedActionValue"), AllowNesting]
        public int ActionValue;
    }
}
