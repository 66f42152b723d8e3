/*
 * Counts player purifications of a chosen kind and fires its battle action on the trigger count.
 * Initialize builds one callback and adds it to whichever PurifyOmensHandler list matches
 * playerPurifyOmenType, and OmenRemoved takes it out of the list picked by the same test. With
 * resetBetweenBattles, the instance also joins the end-of-battle restart list. The description
 * picks a chant text by the same type.
 */
using GalreNia.BaseClasses;
using GalreNia.BaseClasses.Variables;
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerPurifyUseBattleActionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnPlayerPurifyUseBattleActionOmenData")]
    public class OnPlayerPurifyUseBattleActionOmenData : OmenData
    {
        [Header("On Player Purify Use Battle Action")]
        [SerializeField] private PlayerPurifyOmenType playerPurifyOmenType = PlayerPurifyOmenType.PLAYER;
        [SerializeField] bool resetBetweenBattles;
        /// <summary>
        /// Kept so removal hands back the exact delegate that was added.
        /// </summary>
        Action omenAction;
        /// <summary>
        /// Set only when resetBetweenBattles is on, since it is needed just to take the instance
        /// off the restart list.
        /// </summary>
        OmenInstance omenInstance;

        const string everyPurifyChantTextID = "EveryPurifyChant";
        const string everyPurifyOnEnemyChantTextID = "EveryPurifyEnemyChant";
        const string everyPurifyOnSentinelChantTextID = "EveryPurifySentinelChant";

        public override void Initialize(OmenInstance omenInstance)
        {
            // The counter checks run before ActivateOmen, so they see the count from before this
            // purification: with TriggerAmount 4, counter 2 starts blinking and counter 3 plays
            // the feedback and stops the blink.
            omenAction = () =>
            {
                if (OmenTriggered())
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    omenInstance.StopBlinkingFeedback();
                }
                else if (OmenAboutToTrigger())
                {
                    omenInstance.PlayBlinkingFeedback();
                }

                ActivateOmen();
                omenInstance.UpdateOmenCounter();
            };

            // Any other type value registers nothing, and OmenRemoved mirrors these branches so
            // that the remove hits the same list.
            if (playerPurifyOmenType == PlayerPurifyOmenType.ENEMY)
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOnEnemyOmenActions.Add(omenAction);
            }
            else if (playerPurifyOmenType == PlayerPurifyOmenType.SENTINEL)
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOnSentinelsOmenActions.Add(omenAction);
            }
            else if (playerPurifyOmenType == PlayerPurifyOmenType.PLAYER)
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOmenActions.Add(omenAction);
            }

            if(resetBetweenBattles)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance);
                this.omenInstance = omenInstance;
            }
        }

        bool OmenTriggered()
        {
            return counter == TriggerAmount - 1;
        }

        bool OmenAboutToTrigger()
        {
            return counter == TriggerAmount - 2;
        }

        public override void OmenRemoved()
        {
            if (playerPurifyOmenType == PlayerPurifyOmenType.ENEMY)
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOnEnemyOmenActions.Remove(omenAction);
            }
            else if (playerPurifyOmenType == PlayerPurifyOmenType.SENTINEL)
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOnSentinelsOmenActions.Remove(omenAction);
            }
            else if (playerPurifyOmenType == PlayerPurifyOmenType.PLAYER)
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOmenActions.Remove(omenAction);
            }

            // resetBetweenBattles must not change between Initialize and removal, since only this
            // flag decides whether the stored instance is removed and cleared.
            if (resetBetweenBattles)
            {
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance);
                omenInstance = null;
            }
        }

        public override string OmenConvertedDescription()
        {
            string chantText = "";
            // The chant key follows the same type test as registration, so the text matches the
            // list the callback sits in.
            if (playerPurifyOmenType == PlayerPurifyOmenType.ENEMY)
            {
                chantText = everyPurifyOnEnemyChantTextID;
            }
            else if (playerPurifyOmenType == PlayerPurifyOmenType.SENTINEL)
            {
                chantText = everyPurifyOnSentinelChantTextID;
            }
            else if (playerPurifyOmenType == PlayerPurifyOmenType.PLAYER)
            {
                chantText = everyPurifyChantTextID;
            }
            string chantLocalizedText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(chantText);
            string actionDescription = BattleAction.GetActionDescription(ActionValue);

            // Builds the chant formatted with TriggerAmount, then a localized space, then the
            // action description for ActionValue with its first letter lowercased.
            return UnityEngine.Localization.SmartFormat.Smart.Format(chantLocalizedText, TriggerAmount) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + actionDescription.LowercaseFirst();
        }
    }
}
