/*
 * Builds the description of a tag by inserting the localized end-of-turn phrase into the base tag
 * text.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "AgonyCustomTag", menuName = "Data/Battle/Battle Actions/Tags/AgonyCustomTag", order = 0)]
    public class AgonyCustomTag : Tag
    {
        [SerializeField]
        private Effect effectToReceive;
        public override string GetTagDescription()
        {
            // The phrase is passed through LowercaseFirst and then RemoveLast before it is
            // formatted into the base description.
            string localizedRemoveLast = localizationManager.GetLocalizedAtTheEndOfTheirTurn(false).LowercaseFirst().RemoveLast();
            return Smart.Format(base.GetTagDescription(), localizedRemoveLast);
        }
    }
}
