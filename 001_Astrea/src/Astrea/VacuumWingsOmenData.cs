/*
 * Adds dodge limits on top of the inherited heart and start-of-battle behavior. It exposes a
 * serialized VacuumWingsValues object through a function slot on AustraOmensHandler. The slot is
 * filled before the base setup and cleared before the base removal.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "VacuumsWingsOmenData", menuName = "Data/Battle/Omens System/Omen Data/Austra/VacuumsWingsOmenData")]
    public class VacuumWingsOmenData : ModifyHeartWithEffectOmenData
    {
        [System.Serializable]
        public class VacuumWingsValues
        {
            public int minimumDodgeAmount;

            public int decreaseDodgeAmount;

            public bool decreaseDoubleDodgeAmount;
        }

        [Header("ModifyHeartWithEffect Omen")]
        [SerializeField]
        private VacuumWingsValues vacuumWingsValues;

        public override void Initialize(OmenInstance omenInstance)
        {
            // The handler gets a function that returns the field, so each call reads the current
            // object rather than a copy.
            AustraOmensHandler.Instance.VacuumWingsOmenActive = () => vacuumWingsValues;

            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            AustraOmensHandler.Instance.VacuumWingsOmenActive = null;

            base.OmenRemoved();
        }

        /// <summary>
        /// Builds its own order instead of using the parent's text: the start-of-battle line, the
        /// raw description, the minimum-dodge line formatted with minimumDodgeAmount, then the
        /// chant. The parent's optional start-of-turn text is not included.
        /// </summary>
        public override string OmenConvertedDescription()
           => $"{GetStartOfBattleFormatedDescription()}" +
              $"\n" +
              $"{GetOmenRawLocalizedDescription()}" +
              $"\n" +
              $"{Smart.Format(localizationManager.GetLocalizedDodgeCantBeLower(), vacuumWingsValues.minimumDodgeAmount)}" +
              $"\n" +
              $"{GetModifyHeartsChantLocalizedDescription()}";
    }
}
