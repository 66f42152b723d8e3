/*
 * Calls the base ActivateOmen on every enemy corruption and drives the omen's blinking and counter
 * display from the base counter and TriggerAmount. Each event goes through an overridable hook,
 * whatever the corrupt amount, then either starts or stops blinking and refreshes the counter on
 * the omen instance. The description states the trigger count and the lowercased action
 * description, passed through the base check that appends the counter-kept note.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerCorruptUseBattleActionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnPlayerCorruptUseBattleActionOmenData")]
    public class OnPlayerCorruptUseBattleActionOmenData : OmenData
    {
        const string everyCorruptOnEnemyChantTextID = "EveryCorruptEnemyChant";

        [Header("On Player Purify Use Battle Action")]
        [SerializeField]
        bool corruptionTimes;

        [SerializeField, HideIf(nameof(corruptionTimes))]
        OnPlayerCorruptEnemyOmenData onPlayerCorruptEnemyOmenData;

        System.Action<GameObject, int> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = delegate (GameObject enemyTarget, int corruptAmount)
            {
                // Runs before the blink check, so OmenAboutToTrigger reads the counter after this
                // event.
                ActivateOmenWithCorruptAmount(corruptAmount);

                if (OmenAboutToTrigger())
                {
                    omenInstance.PlayBlinkingFeedback();
                }
                else
                {
                    omenInstance.StopBlinkingFeedback();
                }

                omenInstance.UpdateOmenCounter();
            };

            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerCorruptEnemyOmenActions.Add(omenAction);
        }

        protected virtual void ActivateOmenWithCorruptAmount(int corruptAmount)
        {
            ActivateOmen(null);
        }

        /// <summary>
        /// True when one more event reaches TriggerAmount: with TriggerAmount 4, a counter of 3
        /// blinks.
        /// </summary>
        bool OmenAboutToTrigger()
        {
            return counter == TriggerAmount - 1;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerCorruptEnemyOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            string actionDescription = BattleAction.GetActionDescription(ActionValue);

            return CheckAppendCounterKeptBetweenBattlesDescription(UnityEngine.Localization.SmartFormat.Smart.Format(localizationManager.GetLocalizedString(everyCorruptOnEnemyChantTextID), TriggerAmount) + localizationManager.GetLocalizedSpace() + StringExtensions.LowercaseFirst(actionDescription));
        }

        /// <summary>
        /// Helpers for subclasses that build their own descriptions.
        /// </summary>
        protected string GetCorruptEnemyChantWithCounterTextWithCheckCounterKept()
        {
            return CheckAppendCounterKeptBetweenBattlesDescription(localizationManager.GetLocalizedWhenThisCounterReaches());
        }

        protected string GetWheneverCorruptEnemyChantLocalized()
        {
            // Borrows the chant text from the referenced corrupt-enemy omen and adds a trailing
            // space.
            return onPlayerCorruptEnemyOmenData.GetWheneverCorruptEnemyChantLocalized() + localizationManager.GetLocalizedSpace();
        }
    }
}
