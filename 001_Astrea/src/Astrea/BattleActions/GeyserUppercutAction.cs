/*
 * A wave-based purify whose threshold action draws dice. When the target already holds enough wave
 * stacks, the inherited logic calls MinimunWaveAction, which draws drawDiceAmount dice for the
 * source.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "GeyserUppercutAction", menuName = "Data/Battle/Battle Actions/Cellarius/GeyserUppercut Action")]
    public class GeyserUppercutAction : PurifyMinimunWaveAction
    {
        [Header("Draw Action")]
        [SerializeField] private DrawAction drawAction;
        [SerializeField] private int drawDiceAmount;

        public DrawAction DrawAction { get { return drawAction; } }
        public int DrawDiceAmount { get { return drawDiceAmount; } }

        public override void MinimunWaveAction(GameObject source)
        {
            drawAction.CastAmount(drawDiceAmount, source);
        }
    }
}
