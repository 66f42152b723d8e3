/*
 * Builds the ambush description. A start-of-battle phrase is joined with a line saying the enemy
 * owner receives the listed hidden effect, and that text fills the first placeholder of this
 * effect's own localized description.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "AmbushEffect", menuName = "Data/Battle/Effects/Ambush Effect")]
    public class AmbushEffect : Effect
    {
        [Header("Ambush Effect")]
        [SerializeField]
        private CorruptedAnimalEffectsList corruptedAnimalEffectsList;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
	        string localizedAtTheStartOfTheBattle = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheStartOfTheBattle(true);
	        // The amount argument is not used here; the hidden effect is always described with
	        // EffectsValues.INFINITY.
	        string enemyEffectDescription = localizationManager.GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(corruptedAnimalEffectsList.HiddenEffect, EffectsValues.INFINITY);

	        return Smart.Format(GetLocalizedDescription(), localizedAtTheStartOfTheBattle + enemyEffectDescription);
        }
    }
}
