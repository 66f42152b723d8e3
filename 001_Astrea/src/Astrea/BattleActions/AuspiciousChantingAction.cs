/*
 * Draws dice for the cast amount through the linked draw action, then runs the ordinary chanting
 * cast on the target, so the amount sets the draw count and not the purify amount.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "AuspiciousChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/AuspiciousChanting Action")]
    public class AuspiciousChantingAction : ChantingAction
    {
        [Header("Draw Action")]
        [SerializeField]
        private DrawAction drawAction;
        public DrawAction DrawAction => drawAction;

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            drawAction.CastAmount(amount, source);

            CastTarget(target, source);
        }
    }
}
