/*
 * Casts the configured battle action right away, then casts the hex action with the same amount
 * three frames later on the shared coroutine handler.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ActionGainVariableHexDieAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/ActionGainVariableHexDie Action")]
    public class ActionGainVariableHexDieAction : BattleAction
    {
        [Header("Action Gain Variable Hex Die")]
        [SerializeField] private HexAction hexAction;
        public HexAction HexAction { get => hexAction; }
        [SerializeField] private BattleAction battleAction;
        public BattleAction BattleAction { get => battleAction; }

        public override void CastAmount(int amount, GameObject source)
        {
            battleAction.Cast(source);

            int hexAmount = amount;

            // The lambda runs three frames after this call returns. With an amount of 4, the hex
            // action receives 4 whatever the first action did in the meantime.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 3, () =>
            {
                hexAction.CastAmount(hexAmount, source);
            }, false);
        }
    }
}
