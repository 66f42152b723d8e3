/*
 * Draw omen usable once until AlreadyUsed is reset. It registers its instance for start-of-turn
 * restart and installs a function in the misc omen handler. When the player's hand is empty and
 * the draw action can be cast, that function plays feedback, activates the omen, marks it used and
 * returns true; otherwise it returns false. OmenRemoved undoes both registrations.
 */
using GalreNia.Events;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SpicyLollipopOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/SpicyLollipopOmenData")]
    public class SpicyLollipopOmenData : OmenData
    {
        [NonSerialized] private OmenInstance omenInstance = default;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Add(omenInstance);
            ReferenceSingleton<MiscOmensHandler>.Instance.SpicyLollipopOmenAction = new Func<bool>(() =>
            {
                // Conditions are checked left to right, so the cast check runs only when the omen
                // is unused and the hand is empty; BattleAction is treated as a DrawAction here.
                if (!AlreadyUsed && ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count == 0 && (this.BattleAction as BattleActions.DrawAction).CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER))
                {
                    omenInstance.ActivateOmenFeedback();
                    this.ActivateOmen();
                    AlreadyUsed = true;
                    // Returning true tells the caller the omen fired.
                    return true;
                }
                return false;
            });
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Remove(omenInstance);
            ReferenceSingleton<MiscOmensHandler>.Instance.SpicyLollipopOmenAction = null;
        }
    }
}
