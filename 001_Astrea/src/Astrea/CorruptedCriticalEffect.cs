using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedCriticalEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedCritical Effect")]
    public class CorruptedCriticalEffect : Effect
    {
        [Header("Critical Multiplier")]
        [SerializeField] private int criticalMultiplierAmount;
        [SerializeField] private MapHandler mapHandler;

        protected override string GetLocalizedDescription()
        {
            // The main menu and boss battles share one description key; elsewhere the key comes
            // from EffectID.
            if (GameScenesUtils.IsMainMenu())
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("CorruptedCriticalAstrea_D");

            if (mapHandler.BossBattle)
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("CorruptedCriticalAstrea_D");

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(EffectID + "_D");
        }

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, GetNumberToReplaceWithX(), criticalMultiplierAmount);
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return Smart.Format(GetLocalizedDescription(), amount, criticalMultiplierAmount);
        }

        public int GetCorruptionAmount(int chanceAmount, int corruptionAmount, UnitEffects unitEffects)//podrias tranquilamente hacerlo con corruptionstats sin necesidad del parametro de unitffects, pongo aca pq tiene todo lo necesaro y no hace falta q gramar corruptionstats para cada effect
        {
            // A defeated unit takes no corruption at all, critical or not.
            if (unitEffects.GetComponent<CorruptionStats>().IsDefeated())
            {
                return 0;
            }

            if (RandomUtilities.RandomChance(chanceAmount))
            {
                unitEffects.IsEffectActive(this, true, true);//me aseguro de que ya se haya insertado, por templado dodge que al siguiente tocaria el critico sino
                SpawnVFX(GetVFXOwnerPosition(unitEffects.gameObject), 3); // si quito esto hay que cambiar por IsEffectActive q arriba de True
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }

                // Multiplies the hit: 4 corruption with multiplier 3 becomes 12.
                return GetCriticalCorruption(corruptionAmount);
            }
            else
            {
                return corruptionAmount;
            }
        }

        private int GetCriticalCorruption(int amount)
        {
            return amount * criticalMultiplierAmount;
        }
    }
}
