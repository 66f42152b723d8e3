/*
 * Starts-of-battle omen whose effect goes into the single SaviorPendantOmenAction slot on
 * StartBattleStartEndTurnOmensHandler instead of the base start-of-battle list. The effect plays
 * feedback and, 0.6 seconds later, fires the omen. Neither Initialize nor OmenRemoved calls the
 * base class, so only this slot is set and cleared.
 */
using UnityEngine;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Any/SaviorPendant Omen Data", fileName = "SaviorPendantOmenData")]
    public class SaviorPendantOmenData : OnStartOfBattleOmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                // The 0.6 second delay lets the feedback play before the effect applies.
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () =>
                {
                    ActivateOmen();
                }); 
            };
            
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.SaviorPendantOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.SaviorPendantOmenAction = null;
        }
    }
}
