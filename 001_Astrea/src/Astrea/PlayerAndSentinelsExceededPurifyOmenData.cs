/*
 * Base class for omens fed by excess purify on the player and sentinels. Initialize subscribes a
 * lambda that forwards each excess amount and the omen instance to the virtual
 * ExceededPurifyAction. OmenRemoved unsubscribes that same stored lambda. The base action does
 * nothing, so subclasses supply the effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class PlayerAndSentinelsExceededPurifyOmenData : OmenData
    {
        private const string purifyReceiveThatExceedID = "PurifyReceiveThatExceed";

        [NonSerialized]
        private Action<int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (int exceededPurifyAmount) =>
            {
                ExceededPurifyAction(exceededPurifyAmount, omenInstance);
            };

            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerAndSentinelsExceededPurifyActions.Add(omenAction);
        }

        protected virtual void ExceededPurifyAction(int exceededPurifyAmount, OmenInstance omenInstance)
        {

        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerAndSentinelsExceededPurifyActions.Remove(omenAction);
        }

        protected string GetPurifyReceiveThatExceedDescription()
        {
            return localizationManager.GetLocalizedString(purifyReceiveThatExceedID);
        }
    }
}
