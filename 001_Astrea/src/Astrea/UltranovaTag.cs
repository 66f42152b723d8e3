/*
 * Produces the tag's tooltip with string.Format: slot 0 gets the final action's name, slot 1 its
 * configured value, and slot 2 the negative action's name. All three fields must be assigned.
 */
namespace Astrea
{
    using Astrea.BattleActions;
    using UnityEngine;

    [CreateAssetMenu(fileName = "UltranovaTag", menuName = "Data/Battle/Battle Actions/Tags/UltranovaTag", order = 0)]
    public class UltranovaTag : Tag
    {
        [SerializeField]
        private BattleAction negativeAction;
        [SerializeField]
        private BattleAction finalAction;
        [SerializeField]
        private int finalActionValue;

        public override string GetTagDescription()
        {
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(TagIDDescription), finalAction.GetActionName(), finalActionValue, negativeAction.GetActionName());
        }
    }
}
