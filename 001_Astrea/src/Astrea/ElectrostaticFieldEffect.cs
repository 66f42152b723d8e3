/*
 * Keeps the electrostatic field on a single unit. When the effect initializes on an owner, any
 * other unit that CurrentActiveUnits reports as holding the field has it removed.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ElectrostaticFieldEffect", menuName = "Data/Battle/Effects/Austra/ElectrostaticField Effect")]
    public class ElectrostaticFieldEffect : Effect
    {
        [Header("Electrostatic Field")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            GameObject unitWithElectrostaticField = currentActiveUnits.IsUnitWithElectrostaticField(effectOwner);
            // The owner comparison keeps a new holder from removing its own field, and a null
            // result skips removal.
            if (unitWithElectrostaticField && unitWithElectrostaticField != effectOwner)
            {
                unitWithElectrostaticField.GetComponent<UnitEffects>().RemoveEffect(this);
            }
        }
    }
}
