/*
 * Reacts to dice being played. Initialize builds a per-die callback and adds it to
 * MiscOmensHandler's before-cast or regular list, chosen by activateOmenBeforeActionCasted, and
 * OmenRemoved must take it from the same list. The callback decides whether the die matches (any
 * die, a chosen character's die, or a chosen tier), can skip actions not owned by the player,
 * drives the counter feedback and calls ActivateOmen. ActivateOmen leads to OmenLogicActiveOmen,
 * which applies the corruption modifier and the optional second action face.
 * OmenConvertedDescription builds the text from the same flags.
 */
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnSpecificDiceTierOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnSpecificDiceTierOmenData")]
    public class OnSpecificDiceTierOmenData : OmenData
    {
        /// <summary>
        /// Localization keys for the every-X, gain-with-drawback and whenever-you-play-a-die
        /// templates used in the description.
        /// </summary>
        private const string everyXDiceTierPlayedID = "EveryXDiceTierPlayed";
        private const string gainWithDrawBackChantID = "GainWithDrawBackChant";
        private const string wheneverPlayADieID = "WheneverPlayADie";

        [Header("OnSpecificDiceTier Omen")]
        [SerializeField, NaughtyAttributes.HideIf("disableDiceTier")]
        protected DiceTier diceTier;
        [SerializeField]
        private bool activateOmenBeforeActionCasted = false;
        [SerializeField]
        private bool enableSecondAction = false;
        [SerializeField, NaughtyAttributes.ShowIf("enableSecondAction")]
        protected OmenLogicActionFace secondOmenLogicActionFace;
        [Space(50)]
        [SerializeField]
        protected bool corruptionNotIncreasedByCorruptionModifier = false;
        [SerializeField]
        private bool enableUseCharacterDie = false;
        [SerializeField, NaughtyAttributes.ShowIf("enableUseCharacterDie")]
        private Character characterDie;
        [SerializeField]
        protected bool ignoreDiceToCompare = false;
        [SerializeField]
        private bool ignoreUpdateCounter = false;
        [SerializeField]
        private bool anyDiePlayed = false;
        [SerializeField]
        private bool onlyPlayerDice = false;

        [Header("Run Modifier")]
        [SerializeField]
        private bool usedAsRunModifierOmenData = false;

        [Header("Sovereigns Card")]
        [SerializeField]
        private bool sovereignsCard = false;

        private bool disableDiceTier
        {
            get { return enableUseCharacterDie || ignoreDiceToCompare; }
        }

        /// <summary>
        /// Kept so that OmenRemoved removes the same delegate that Initialize added.
        /// </summary>
        protected Action<Dice> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = GetOmenAction(omenInstance);

            if (activateOmenBeforeActionCasted)
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.OnSpecificDiceUsedBeforeCastActions.Add(omenAction);
            }
            else
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.OnSpecificDiceUsedActions.Add(omenAction);
            }
        }

        public virtual Action<Dice> GetOmenAction(OmenInstance omenInstance)
        {
            return (Dice dieToCompare) =>
            {
                if (AlreadyUsed)
                {
                    return;
                }

                bool compareConditionIsTrue = false;

                // Matching priority runs ignoreDiceToCompare first, then the character die, then
                // the tier. A character-die omen never matches a die that is not a PlayerDice.
                if (ignoreDiceToCompare)
                {
                    compareConditionIsTrue = true;
                }
                else if (enableUseCharacterDie)
                {
                    if (dieToCompare is PlayerDice && (dieToCompare as PlayerDice).Character == characterDie)
                    {
                        compareConditionIsTrue = true;
                    }
                }
                else
                {
                    if (dieToCompare.DiceTier == diceTier)
                    {
                        compareConditionIsTrue = true;
                    }
                }

                // This runs after the match is computed but before anything fires. When
                // onlyPlayerDice is set, LateCurrentActionInstance is dereferenced here.
                if (onlyPlayerDice && !ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance.ActionOwner))
                {
                    return;
                }

                if (compareConditionIsTrue)
                {
                    // The counter is read before ActivateOmen runs. With TriggerAmount 3, a
                    // counter of 2 satisfies OmenTriggered, so feedback plays and blinking stops.
                    // A counter of 1 satisfies OmenAboutToTrigger and starts blinking.
                    if (EnableOmenCounter && !usedAsRunModifierOmenData)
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
                    }

                    ActivateOmen(null);

                    if (!usedAsRunModifierOmenData && !ignoreUpdateCounter)
                    {
                        // With a counter, feedback was already played above only on the triggering
                        // play. Without one, it plays here after every activation.
                        if (EnableOmenCounter)
                        {
                            omenInstance.UpdateOmenCounter();
                        }
                        else
                        {
                            omenInstance.EnqueueOmenFeedbackAndPlay();
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Covers the four combinations of enableSecondAction and
        /// corruptionNotIncreasedByCorruptionModifier. The modifier passed by the caller is
        /// replaced in every branch. The second action face runs after the primary action, with the
        /// same target and modifier.
        /// </summary>
        protected override void OmenLogicActiveOmen(int actionAmount, GameObject target = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            if (enableSecondAction)
            {
                if (corruptionNotIncreasedByCorruptionModifier)
                {
                    base.OmenLogicActiveOmen(actionAmount, target, CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION);

                    secondOmenLogicActionFace.ActivateOmen(target, null, CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION, false);
                }
                else
                {
                    base.OmenLogicActiveOmen(actionAmount, target, CorruptionPurifyModifierEnum.NONE);

                    secondOmenLogicActionFace.ActivateOmen(target, null, CorruptionPurifyModifierEnum.NONE, false);
                }
            }
            else
            {
                if (corruptionNotIncreasedByCorruptionModifier)
                {
                    base.OmenLogicActiveOmen(actionAmount, target, CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION);
                }
                else
                {
                    base.OmenLogicActiveOmen(actionAmount, target, CorruptionPurifyModifierEnum.NONE);
                }
            }
        }

        /// <summary>
        /// True when the counter is one short of TriggerAmount, for example a counter of 3 with a
        /// TriggerAmount of 4.
        /// </summary>
        protected bool OmenTriggered()
        {
            return counter == (TriggerAmount - 1);
        }

        /// <summary>
        /// True when the counter is two short, for example a counter of 2 with a TriggerAmount of
        /// 4. With a TriggerAmount of 1 this would need a counter of -1.
        /// </summary>
        protected bool OmenAboutToTrigger()
        {
            return counter == (TriggerAmount - 2);
        }

        /// <summary>
        /// Must follow the same branch as Initialize, or the delegate stays subscribed.
        /// </summary>
        public override void OmenRemoved()
        {
            if (activateOmenBeforeActionCasted)
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.OnSpecificDiceUsedBeforeCastActions.Remove(omenAction);
            }
            else
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.OnSpecificDiceUsedActions.Remove(omenAction);
            }
        }

        /// <summary>
        /// Builds the text as an opening phrase (whenever-any-die, every-X or whenever-a-die)
        /// followed by the action text. It then optionally adds the corruption line and the
        /// kept-between-battles note.
        /// </summary>
        public override string OmenConvertedDescription()
        {
            string description = "";

            if (anyDiePlayed)
            {
                description = Smart.Format(localizationManager.GetLocalizedString(wheneverPlayADieID), GetFirstPartAfterDicerTierPlayerLocalizedDescription());
            }
            else
            {
                string looping = "";
                string dieText = "";

                // Character-die omens use a neutral die word rather than a tier name.
                if (enableUseCharacterDie)
                {
                    dieText = localizationManager.GetLocalizedNeutralDie();
                }
                else
                {
                    dieText = diceTier.GetLocalizedDiceTierWithDie();
                }

                // With a counter, the template receives TriggerAmount and the die text, for
                // example an every-3 phrase for the chosen tier.
                if (EnableOmenCounter)
                {
                    looping = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(everyXDiceTierPlayedID);
                    looping = Smart.Format(looping, TriggerAmount, dieText);
                }
                else
                {
                    if (sovereignsCard)
                    {
                        // This text is a fixed string and is not localized.
                        looping = "Whenever you play an Epic Die,";
                    }
                    else
                    {
                        looping = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedWheneverYouPlayA();
                        looping = Smart.Format(looping, dieText);
                    }
                }

                // This branch returns early, so it appends its own corruption line and skips the
                // shared one below.
                if (enableSecondAction)
                {
                    // A trailing dot or comma is stripped from the first action so the drawback
                    // template can join both actions. The second action is lowercased so that it
                    // continues the sentence.
                    description = $"{looping}{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()}{Smart.Format(localizationManager.GetLocalizedString(gainWithDrawBackChantID), GetFirstPartAfterDicerTierPlayerLocalizedDescription().RemoveLastIfDotOrComma(), secondOmenLogicActionFace.GetActionDescription().LowercaseFirst())}";

                    if (corruptionNotIncreasedByCorruptionModifier)
                    {
                        description += $"\n{localizationManager.GetLocalizedCorruptionNotIncreasedByCorruptionModifier()}";
                    }

                    return CheckAppendCounterKeptBetweenBattlesDescription(description);
                }
                else
                {
                    description = $"{looping}{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()}{GetFirstPartAfterDicerTierPlayerLocalizedDescription()}";
                }
            }

            if (corruptionNotIncreasedByCorruptionModifier)
            {
                description += $"\n{localizationManager.GetLocalizedCorruptionNotIncreasedByCorruptionModifier()}";
            }

            return CheckAppendCounterKeptBetweenBattlesDescription(description);
        }

        /// <summary>
        /// Overridable hook for the action part of the description. PurgingIncenseOmenData returns
        /// the raw text instead.
        /// </summary>
        protected virtual string GetFirstPartAfterDicerTierPlayerLocalizedDescription()
        {
            return GetOmenConvertedDescriptionBattleAction().LowercaseFirst();
        }
    }
}
