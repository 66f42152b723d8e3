/*
 * Casts hexAction with the fixed hexAmount on the source first, then drawAction with the amount
 * passed in. The hex therefore lands before any draw checks, including the immobilized and
 * nothing-to-draw early returns.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DrawGainHexDieAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/DrawGainHexDie Action")]
    public class DrawGainHexDieAction : BattleAction
    {
        [Header("Draw Gain Hex Die Action")]
        [SerializeField] private HexAction hexAction;

        [SerializeField] private int hexAmount;

        [SerializeField] private DrawAction drawAction;

        public HexAction HexAction { get { return hexAction; } }
        public int HexAmount { get { return hexAmount; } }

        public DrawAction DrawAction { get { return drawAction; } }

        public override void CastAmount(int amount, GameObject source)
        {
            hexAction.CastAmount(hexAmount,source);
            drawAction.CastAmount(amount, source);
        }
    }

}
