/*
 * Raises every purify amount enemies receive by a serialized flat value while the omen is active.
 * It does this by adding a delegate to a list on PurifyOmensHandler and removing it in
 * OmenRemoved. Subclasses reuse both the registration and the localized bonus text.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    public class IncreasePurifyReceivedByEnemiesOmenData : OmenData
    {
        private const string IncreasePurifyReceivedByEnemiesID = "IncreasePurifyReceiveByEnemies";

        [Header("Increase Purify Received By Enemies")]
        [SerializeField] protected int additionalPurifyAmount;

        private Func<int, int> purifyOmenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            // The delegate is kept in a field so OmenRemoved can remove the same reference that
            // was added.
            purifyOmenAction = GetPurifyOmenAction(omenInstance);
            PurifyOmensHandler.Instance.OnEnemyReceivePurifyModifierOmenActions.Add(purifyOmenAction);
        }

        public virtual Func<int, int> GetPurifyOmenAction(OmenInstance omenInstance)
        {
            // For example, purifyAmount 3 with additionalPurifyAmount 2 returns 5.
            Func<int, int> purifyReceived = (purifyAmount) =>
            {
                purifyAmount += additionalPurifyAmount;

                return purifyAmount;
            };

            return purifyReceived;
        }

        public override void OmenRemoved() => PurifyOmensHandler.Instance.OnEnemyReceivePurifyModifierOmenActions.Remove(purifyOmenAction);

        protected string GetIncreasePurifyReceivedByEnemiesLocalizedString() => GetIncreasePurifyReceivedByEnemiesLocalizedString(additionalPurifyAmount);

        /// <summary>
        /// This public overload lets callers format the same text with a bonus other than this
        /// asset's own value.
        /// </summary>
        public string GetIncreasePurifyReceivedByEnemiesLocalizedString(int externalAdditionalPurifyAmount)
           => Smart.Format(LocalizationManager.Instance.GetLocalizedString(IncreasePurifyReceivedByEnemiesID), externalAdditionalPurifyAmount);
    }
}
