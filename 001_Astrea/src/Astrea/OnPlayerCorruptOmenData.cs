/*
 * Base for omens that fire when the player corrupts a target by at least minimumCorruptAmount.
 * Initialize builds a delegate that takes target, source and amount and activates the omen on the
 * target, adds it to the misc handler's player-corrupt list, and OmenRemoved removes it again.
 * omenAction is protected and subscribing is a separate method, so a subclass can build a
 * different delegate and still register it, and OmenRemoved removes whichever delegate was stored.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using System;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerCorruptOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnPlayerCorrupt Omen Data")]
    public class OnPlayerCorruptOmenData : OmenData
    {
        const string wheneverCorruptChantID = "CorruptChant";
        const string corruptMinimumChantID = "CorruptMinimumChant";

        [Header("On Player Corrupt Enemy Omen")]
        [SerializeField]
        int minimumCorruptAmount;

        /// <summary>
        /// Stored so that Remove receives the same reference Add did.
        /// </summary>
        protected Action<GameObject, GameObject, int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = delegate (GameObject target, GameObject source, int corruptAmount)
            {
                if (IsMinimumCorruptAmount(corruptAmount))
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    ActivateOmen(target);
                }
            };

            // Called after omenAction is assigned, so the list receives this run's delegate.
            SubscribeActionToMiscOmensHandler();
        }

        protected void SubscribeActionToMiscOmensHandler()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerCorruptOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerCorruptOmenActions.Remove(omenAction);
        }

        protected bool IsMinimumCorruptAmount(int corruptAmount)
        {
            return corruptAmount >= minimumCorruptAmount;
        }

        public override string OmenConvertedDescription()
        {
            string corruptDescription = "";
            // A minimum of 1 or less uses the plain chant; above that, for example 4, the minimum
            // is formatted into the minimum chant.
            if (minimumCorruptAmount <= 1)
            {
                corruptDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(wheneverCorruptChantID);
            }
            else
            {
                corruptDescription = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(corruptMinimumChantID), minimumCorruptAmount);
            }

            return corruptDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + base.OmenConvertedDescription();
        }
    }
}
