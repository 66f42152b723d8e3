/*
 * Raises a corrupted animal's maximum over-corruption by the cast amount, then returns the game to
 * choose-action state. ShrinkAction makes the same call with the amount negated.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ExpandAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Expand Action")]
    public class ExpandAction : BattleAction
    {
        #region UnitActionMethods
        
        public override void CastTargetAmount(GameObject corruptedAnimal, int amount, GameObject source)
        {
            corruptedAnimal.GetComponent<CorruptedAnimalCorruptionStats>().ModifyMaxOverCorruption(amount);
            ReferenceSingleton<GameStateManager>.Instance.SetChooseActionState();
            
        }
        #endregion
    }
}
