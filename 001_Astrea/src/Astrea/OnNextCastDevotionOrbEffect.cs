/*
 * Supplies the localized description for an effect tied to the next Devotion Orb cast. The base
 * template is filled with the action's text, requested with -4 for Latin languages and NO_VALUE
 * otherwise. That text is lower-cased at its start and passed through RemoveLast. A literal "{0}"
 * is passed as the last argument so the result keeps a slot for a later format pass.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnNextCastDevotionOrbEffect", menuName = "Data/Battle/Effects/Orion/OnNextCastDevotionOrbEffect")]

    public class OnNextCastDevotionOrbEffect : Effect
    {
        private const string onNextCastDevotionOrbBaseID = "OnNextCastDevotionOrbBase";

        [Header("Description")]
        [SerializeField] private BattleActions.BattleAction battleAction = default;

        protected override string GetLocalizedDescription()
        {
            return Smart.Format(localizationManager.GetLocalizedString(onNextCastDevotionOrbBaseID), battleAction.GetActionDescription(LanguagesIndexes.IsCurrentLanguageLatinLanguage() ? -4 : EffectsValues.NO_VALUE).LowercaseFirst().RemoveLast(), "{0}");
        }
    }
}
