/*
 * Routes a single-target cast through the inherited multi-tier helper, giving it one callback that
 * casts battleAction without an amount, one that casts secondBattleAction with secondActionValue,
 * null for the third, and the incoming amount and source.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SoulIntensifierAction", menuName = "Data/Battle/Battle Actions/Sothis/SoulIntensifier Action")]

    public class SoulIntensifierAction : MultipleSoulHeatTierAction
    {
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            CastMultipleSoulHeatTierFirstActionSoulHeatVariableAction(() =>
            {
                battleAction.CastTarget(target, source);
            }, () =>
            {
                secondBattleAction.CastTargetAmount(target, secondActionValue, source);
            }, null, amount, source
            );
        }
    }
}
