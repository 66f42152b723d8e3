/*
 * Purifies a target, then a few frames later returns the cast die to the player's draw or discard
 * pool. If the target's corruption is zero or lower and the die is a Purging Anchor die, every
 * face using this action gains purifyAmountToIncrease. The gain is applied to the live die and to
 * a forged copy registered with the all-dice pool. isCasted stays true between the cast and that
 * deferred step.
 */
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurgingAnchorAction", menuName = "Data/Battle/Battle Actions/Cellarius/PurgingAnchor Action")]
    public class PurgingAnchorAction : BattleAction
    {
        [Header("Action Specifics")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private int purifyAmountToIncrease;
        [SerializeField] private PlayerDiceInventoryData allDicePool;
        [SerializeField] private PlayerDiceInventoryData playerDrawPool;
        [SerializeField] private PlayerDiceInventoryData playerDiceDiscardPool;

        /// <summary>
        /// Set through SetToDrawPool and read inside the deferred callback, so the value at
        /// callback time decides the pool.
        /// </summary>
        private bool toDrawPool;
        private bool isCasted;

        public PurifyAction PurifyAction { get { return purifyAction; } }
        public int PurifyAmountToIncrease { get { return purifyAmountToIncrease; } }

        public void SetToDrawPool(bool value)
        {
            toDrawPool = value;
        }

        public bool IsCasted { get { return isCasted; } }

        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            purifyAction.CastTargetAmount(target, purifyAmount, source);

            // Captured before deferring so that the callback works on this cast's die, not on
            // whatever CurrentActionInstance holds later.
            DiceInstance diceInstance = (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance);

            isCasted = true;

            // Waits one frame past FramesToWaitToUpdateCorruption so that the corruption check
            // below reads the value after this purification.
            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, () =>
            {
                isCasted = false;

                // Enemy-owned dice stop here, with no pool change and no face change; isCasted has
                // already been cleared.
                if (!ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(diceInstance.ActionOwner))
                {
                    return;
                }

                Dice originalDice = diceInstance.Dice;

                bool isPurgingAnchorDice = false;
                if(diceInstance.OriginalDice.DiceName.Contains("Purging Anchor"))
                {
                    isPurgingAnchorDice = true;
                }

                // Zero or negative corruption counts as fully purified. For example, a face of 3
                // with purifyAmountToIncrease 2 becomes 5 on both the live die and the copy.
                if (target.GetComponent<CorruptionStats>().CurrentCorruption <= 0 && isPurgingAnchorDice)
                {
                    Dice newDice = diceInstance.OriginalDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

                    for (int i = 0; i < diceInstance.Dice.GetDiceFaces(false).Length; i++)
                    {
                        DiceFace originalFace = diceInstance.Dice.GetDiceFaces(false)[i];
                        DiceFace newDiceFace = newDice.GetDiceFaces(false)[i];

                        if (originalFace.BattleAction == this)
                        {
                            IncreaseActionValue(originalFace);
                            IncreaseActionValue(newDiceFace);

                            // Only the live face recomputes its modifier; the copy gets its values
                            // through IncreaseActionValue alone.
                            originalFace.UpdateActionValueModifier();
                        }

                        void IncreaseActionValue(DiceFace diceFace)
                        {
                            diceFace.ActionValue += purifyAmountToIncrease;

                            diceFace.NewActionValue = diceFace.ActionValue;
                            diceFace.NewBattleAction = diceFace.BattleAction;

                            diceFace.KeepChanges = true;
                        }
                    }

                    allDicePool.DiceForged(diceInstance, newDice);
                }

                if (toDrawPool)
                {
                    playerDrawPool.IncreaseDiceAmount(diceInstance.OriginalDice);
                }
                else
                {
                    playerDiceDiscardPool.IncreaseDiceAmount(diceInstance.OriginalDice);
                }
            });
        }
    }
}
