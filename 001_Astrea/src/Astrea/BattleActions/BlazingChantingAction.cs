/*
 * A chanting variant that first draws a fixed number of dice, then runs the base chanting cast on
 * the target, and last applies an affliction of the cast amount to that same target.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "BlazingChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/BlazingChanting Action")]
    public class BlazingChantingAction : ChantingAction
    {
        [Header("Blazing Chanting Action")]
        [SerializeField]
        private AfflictionDefaultEffectAction afflictionSameTargetAction;
        public AfflictionDefaultEffectAction AfflictionSameTargetAction => afflictionSameTargetAction;

        [SerializeField]
        private DrawAction drawAction;
        public DrawAction DrawAction => drawAction;

        /// <summary>
        /// The draw count is fixed per asset; the cast amount never changes it and goes only to the
        /// affliction.
        /// </summary>
        [SerializeField]
        private int drawDiceAmount = 1;
        public int DrawDiceAmount => drawDiceAmount;

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            drawAction.CastAmount(drawDiceAmount, source);

            CastTarget(target, source);

            afflictionSameTargetAction.CastTargetAmount(target, amount, source);
        }
    }
}
