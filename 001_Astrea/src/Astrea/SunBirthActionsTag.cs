/*
 * Produces the tag's tooltip by putting the configured action's name into the localized tag
 * description with string.Format, so the text uses positional {0} placeholders.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SunBirthActionsTag", menuName = "Data/Battle/Battle Actions/Tags/SunBirthActionsTag", order = 0)]
    public class SunBirthActionsTag : Tag
    {
        [SerializeField]
        private BattleAction actionToUse;

        public override string GetTagDescription()
        {
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(TagIDDescription), actionToUse.GetActionName());
        }
    }
}
