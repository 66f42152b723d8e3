using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameElements
{
    /// <summary>
    /// Base ScriptableObject for how an enemy action chooses its targets. Its defaults do nothing,
    /// return an empty list and return null, and subclasses override what they need.
    /// </summary>
    public class EnemyActionLogic : ScriptableObject
    {
        public virtual void ActivateAction(BattleActions.BattleAction battleAction, int actionAmount, GameObject source)
        {

        }

        public virtual List<GameObject> GetActionTargets()
        {
            return new List<GameObject>();
        }

        public virtual GameObject GetActionTarget()
        {
            return null;
        }
    }
}
