/*
 * Decides whether a dice-choosing action that looks for corrupt or purify faces can be cast, and
 * tests single dice for that face. The interactWithCorruptAction flag picks the wanted type:
 * CorruptAction when set, PurifyAction otherwise, matched on a die's main or enabled second
 * action. CheckConditionToBeCasted scans the dice spawned by active corrupted animals and active
 * companions, then falls back to the player's hand holder with the same flag. CheckCondition
 * reuses the same face test on each candidate die.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    public class ChooseCorruptPurifyDieAction : ChooseDiceAction
    {
        [Header("Action Specifics")]
        [SerializeField] private bool useOnEnemiesAndCompanions = true;
        public bool UseOnEnemiesAndCompanions => useOnEnemiesAndCompanions;

        /// <summary>
        /// Also passed to PlayerDiceHandHolder.IsAnyPurifyCorruptAction, so the hand check looks
        /// for the same action type as CheckInteraction.
        /// </summary>
        [SerializeField] protected bool interactWithCorruptAction;

        [SerializeField] private bool ignoreCheckCondition;

        /// <summary>
        /// Both lists are resolved through the AssetsReference singleton on every access, so they
        /// reflect the current battle.
        /// </summary>
        protected CurrentCorruptedAnimals currentCorruptedAnimals => ReferenceSingleton<AssetsReference>.Instance.CurrentCorruptedAnimals;
        protected CurrentCompanions currentCompanions => ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // When set, casting is allowed even if no matching die exists anywhere.
            if (ignoreCheckCondition)
            {
                return true;
            }
            // With enemies and companions excluded, only the player's hand decides.
            if (!useOnEnemiesAndCompanions)
            {
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.IsAnyPurifyCorruptAction(interactWithCorruptAction);
            }
            else
            {
                // Enemy dice are tested without the ActionEnabled filter that companion dice get
                // below; the first match returns true at once.
                for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
                {
                    CorruptedAnimalActivation corruptedAnimalActivation = currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>();
                    if (corruptedAnimalActivation.BasicDiceSpawned)
                    {
                        DiceInstance diceInstance = corruptedAnimalActivation.BasicDiceInstance;
                        if (CheckInteraction(diceInstance))
                        {
                            return true;
                        }
                        // The boost die is only reached when the basic die exists, so an animal
                        // whose basic die has not spawned is skipped entirely.
                        if (corruptedAnimalActivation.IsBoosted)
                        {
                            if (corruptedAnimalActivation.BoostDiceSpawned)
                            {
                                DiceInstance boostDiceInstance = corruptedAnimalActivation.BoostDiceInstance;
                                if (CheckInteraction(boostDiceInstance))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                {
                    CompanionAbility companionActivation = currentCompanions.ActiveCompanions[i].GetComponent<CompanionAbility>();
                    if (companionActivation.BasicDiceSpawned)
                    {
                        DiceInstance diceInstance = companionActivation.BasicDiceInstance;
                        // A companion die counts only while its action is enabled; a disabled
                        // basic die does not stop its boost die from being checked.
                        if (diceInstance.ActionEnabled)
                        {
                            if (CheckInteraction(diceInstance))
                            {
                                return true;
                            }
                        }
                        if (companionActivation.IsBoosted)
                        {
                            if (companionActivation.BoostDiceSpawned)
                            {
                                DiceInstance boostDiceInstance = companionActivation.BoostDiceInstance;
                                if (boostDiceInstance.ActionEnabled)
                                {
                                    if (CheckInteraction(boostDiceInstance))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached when no enemy or companion die matched, so the player's hand is the last
                // source that can allow the cast.
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.IsAnyPurifyCorruptAction(interactWithCorruptAction);
            }
        }

        /// <summary>
        /// Returns true if the die's main battle action, or its second action when
        /// EnableSecondAction is set, is the type chosen by interactWithCorruptAction; otherwise
        /// false.
        /// </summary>
        protected bool CheckInteraction(DiceInstance diceInstance)
        {
            if (interactWithCorruptAction)
            {
                if (diceInstance.ActionFace.BattleAction is CorruptAction)
                {
                    return true;
                }
                if (diceInstance.ActionFace.EnableSecondAction)
                {
                    if (diceInstance.ActionFace.SecondBattleAction is CorruptAction)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (diceInstance.ActionFace.BattleAction is PurifyAction)
                {
                    return true;
                }
                if (diceInstance.ActionFace.EnableSecondAction)
                {
                    if (diceInstance.ActionFace.SecondBattleAction is PurifyAction)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A die is selectable exactly when it carries the wanted corrupt or purify face.
        /// </summary>
        public override bool CheckCondition(DiceInstance diceInstance)
        {
            return CheckInteraction(diceInstance);
        }
    }
}
