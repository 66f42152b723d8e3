/*
 * On removal, decreases the inherited effect on the owner by the removed amount and runs no base
 * removal logic.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DecreaseEmpowerEffect", menuName = "Data/Battle/Effects/Cellarius/DecreaseEmpower Effect")]
    public class DecreaseEmpowerEffect : LoseEffectEndOfTurnEffect
    {
        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            Debug.Log("=====REMOVING APEX INSTINCT====");
            effectOwner.GetComponent<UnitEffects>().DecreaseEffect(effect, effectAmount, true);
        }
    }
}
