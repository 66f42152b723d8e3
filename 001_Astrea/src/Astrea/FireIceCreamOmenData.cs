/*
 * Start-of-battle omen that also installs a target callback on SothisOmensHandler. When called,
 * the callback plays the omen feedback and applies its affliction action face to the given target;
 * removal clears the callback after the base clean-up.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FireIceCreamOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/FireIceCreamOmenData", order = 0)]
    public class FireIceCreamOmenData : OnStartOfBattleOmenData
    {
        [SerializeField] OmenLogicActionFace afflictionOmenLogicActionFace;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);

            ReferenceSingleton<SothisOmensHandler>.Instance.FireIceCreamOmenAction = (target) =>
            {
                omenInstance.ActivateOmenFeedback();
                afflictionOmenLogicActionFace.ActivateOmen(target, null, CorruptionPurifyModifierEnum.NONE, false);
            };
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            ReferenceSingleton<SothisOmensHandler>.Instance.FireIceCreamOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // Appends a second line: the localized template with the affliction action's
            // description, first letter lowercased, as its {0}.
            return base.OmenConvertedDescription() + "\n" + UnityEngine.Localization.SmartFormat.Smart.Format(localizationManager.GetLocalizedString("FlammableChakram_D"), afflictionOmenLogicActionFace.GetActionDescription().LowercaseFirst());
        }
    }
}
