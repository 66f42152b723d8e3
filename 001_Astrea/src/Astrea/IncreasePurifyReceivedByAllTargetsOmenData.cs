/*
 * Purify modifier omen. Initialize adds a function to the purify handler's list that adds
 * GetAdditionalPurifyAmount to each purify amount, and OmenRemoved removes that same function. The
 * amount is virtual so subclasses can compute it on each call. The localized strings format
 * additionalPurifyAmount, or an external value through the public overload.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;


namespace Astrea
{
    [CreateAssetMenu(fileName = "IncreasePurifyReceivedByAllTargetsOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/IncreasePurifyReceivedByAllTargetsOmenData")]
    public class IncreasePurifyReceivedByAllTargetsOmenData : OmenData
    {
        private const string IncreasePurifyReceivedID = "IncreasePurifyReceived";

        [Header("Increase Purify Received By All Targets")]
        [SerializeField] protected int additionalPurifyAmount = default;

        /// <summary>
        /// Stored so Remove in OmenRemoved finds the exact delegate that was added; each Initialize
        /// replaces the stored reference.
        /// </summary>
        private System.Func<int, int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = new System.Func<int, int>((int purifyAmount) =>
            {
                // The virtual call is made each time, so an override is evaluated when purify is
                // applied; purify 4 with an extra 2 returns 6.
                return purifyAmount + GetAdditionalPurifyAmount();
            });
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnAnyTargetReceivePurifyModifierOmenActions.Add(omenAction);
        }

        protected virtual int GetAdditionalPurifyAmount()
        {
            return additionalPurifyAmount;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnAnyTargetReceivePurifyModifierOmenActions.Remove(omenAction);
        }

        protected string GetIncreasePurifyReceivedByAllTargetsLocalizedString()
        {
            return GetIncreasePurifyReceivedByAllTargetsLocalizedString(additionalPurifyAmount);
        }

        /// <summary>
        /// Lets other code format the same phrase with its own amount.
        /// </summary>
        public string GetIncreasePurifyReceivedByAllTargetsLocalizedString(int externalAdditionalPurifyAmount)
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(IncreasePurifyReceivedID), externalAdditionalPurifyAmount);
        }

        public override string OmenConvertedDescription()
        {
            string purifyReceivedString = GetIncreasePurifyReceivedByAllTargetsLocalizedString();
            return purifyReceivedString;
        }
    }
}
