/*
 * Builds the tag tooltip by joining the linked ChantingEffect's IncreasesChantingPurifyChanting
 * and IfYouDealPurifyNotChantingLoseLocalized strings on separate lines.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ChantingNonDealChantingCustomTag", menuName = "Data/Battle/Battle Actions/Tags/ChantingNonDealChantingCustomTag", order = 0)]
    public class ChantingNonDealChantingCustomTag : Tag
    {
        [SerializeField] private ChantingEffect chantingEffect;

        public override string GetTagDescription()
        {
            return chantingEffect.IncreasesChantingPurifyChanting + "\n" + chantingEffect.IfYouDealPurifyNotChantingLoseLocalized;
        }
    }
}
