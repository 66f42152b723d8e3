/*
 * Base asset for a dice face's second action, run on drop with the dropped target and source.
 */
using UnityEngine;

namespace Astrea.GameElements
{
    public abstract class DiceSecondActionLogic : ScriptableObject
    {
        public abstract void OnDrop(ActionFace actionFace, GameObject target, GameObject source);
    }
}
