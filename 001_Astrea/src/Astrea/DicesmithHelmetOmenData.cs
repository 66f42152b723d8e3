/*
 * Adds a flat bonus, derived from the number of dice in allDicePool, to every purify that enemies
 * receive. UpdateAdditionalPurify caches the bonus in additionalPurify and mirrors it into counter
 * so the counter text shows the bonus. It runs at Initialize, whenever the handler invokes
 * DicesmithHelmetAction, and when the description panel is prepared. The modifier only reads the
 * cached value, so it is only as current as the last recompute.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DicesmithHelmetOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DicesmithHelmet Omen Data")]
    public class DicesmithHelmetOmenData : OmenData
    {
        [Header("Azimuth Ring")]
        [SerializeField] private PlayerDiceInventoryData allDicePool;
        [SerializeField] private int diceAmountToStartIncreasingPurify;
        [SerializeField] private IncreasePurifyReceivedByEnemiesOmenData increasePurifyReceivedByEnemiesOmenData;
        [SerializeField] private int afterDiceAmountToIncreasePurifyAmount;

        private Func<int, int> omenAction;
        private OmenInstance omenInstance;
        private int additionalPurify;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            UpdateAdditionalPurify();
            omenAction = (purifyAmount) =>
            {
                return purifyAmount + additionalPurify;
            };
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnEnemyReceivePurifyModifierOmenActions.Add(omenAction);

            // Exposed so the handler can request a recompute; purifies in between use the old
            // cached value.
            ReferenceSingleton<PurifyOmensHandler>.Instance.DicesmithHelmetAction = () =>
            {
                UpdateAdditionalPurify();
            };
        }

        private void UpdateAdditionalPurify()
        {
            if (allDicePool.GetDicesAmount() >= diceAmountToStartIncreasingPurify)
            {
                additionalPurify = ActionValue;
                // Bonus = ActionValue + ceil((dice + 1 - (start + TriggerAmount)) / TriggerAmount)
                // * step. Take start 10, TriggerAmount 3, ActionValue 1 and step 1. With 10 to 12
                // dice the ceiling gives 0, so the bonus is 1. With 13 to 15 dice the bonus is 2.
                // With 16 dice, ceil(4/3) = 2, so the bonus is 3.
                additionalPurify += Mathf.CeilToInt(((float)(allDicePool.GetDicesAmount() + 1 - (diceAmountToStartIncreasingPurify + TriggerAmount)) / TriggerAmount)) * afterDiceAmountToIncreasePurifyAmount;
                counter = additionalPurify;
            }
            else
            {
                additionalPurify = 0;
                counter = 0;
            }

            // InitializeActionDescriptionPanel can run before Initialize has stored an instance.
            if (omenInstance != null)
            {
                omenInstance.UpdateOmenCounter();
            }
        }
        
        public override void OmenRemoved()
        {
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnEnemyReceivePurifyModifierOmenActions.Remove(omenAction);
            ReferenceSingleton<PurifyOmensHandler>.Instance.DicesmithHelmetAction = null;
        }
        
        public override string OmenConvertedDescription()
        {
            string actionValueString = increasePurifyReceivedByEnemiesOmenData.GetIncreasePurifyReceivedByEnemiesLocalizedString(ActionValue).RemoveLast().LowercaseFirst();
            string additionalPurifyString = increasePurifyReceivedByEnemiesOmenData.GetIncreasePurifyReceivedByEnemiesLocalizedString(afterDiceAmountToIncreasePurifyAmount).RemoveLast().LowercaseFirst();
            // Placeholders are filled in this order: start dice count, base bonus text,
            // TriggerAmount, then step bonus text.
            string description = Smart.Format(GetOmenRawLocalizedDescription(), diceAmountToStartIncreasingPurify, actionValueString, TriggerAmount, additionalPurifyString);
            // The current-bonus preview line is appended only while a BattleHandler exists.
            if (ReferenceSingleton<BattleHandler>.Instance != null)
            {
                string previewAdditionalPurify = $"\n{string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedPreviewDescription(), increasePurifyReceivedByEnemiesOmenData.GetIncreasePurifyReceivedByEnemiesLocalizedString(additionalPurify).RemoveLast())}";
                description += previewAdditionalPurify;
            }

            return description;
        }

        public override void InitializeActionDescriptionPanel()
        {
            UpdateAdditionalPurify();
        }
    }

}
