/*
 * Installs a delegate in the misc omen handler. During the player's turn it plays feedback and
 * activates the omen logic with the given corruption amount and no battle action; outside the
 * player's turn a call does nothing. OmenRemoved clears the slot.
 */
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DivinePrismOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DivinePrismOmenData")]
    public class DivinePrismOmenData : OmenData
    {
        [NonSerialized] private Action<int> omenAction = default;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = new Action<int>((int corruptionAmount) =>
            {
                // Compares the current turn object with the player's turn object.
                bool isPlayerTurn = ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.PlayerTurn;
                if (isPlayerTurn)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    this.OmenLogic.ActivateOmen(null, corruptionAmount, null, null, CorruptionPurifyModifierEnum.NONE, false);
                }
            });
            ReferenceSingleton<MiscOmensHandler>.Instance.DivinePrismAction = omenAction;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.DivinePrismAction = null;
        }
    }
}
