/*
 * Raises the values of Purify actions on dice faces. For amplifyInsight it raises only those at
 * value 1. It works on the dice the player chose or, when none were chosen, on the whole hand.
 * CheckConditionToBeCasted and CheckCondition share CheckEnhance to decide which dice qualify.
 * DefaultCast walks the dice and writes the new values through the virtual Enhance hooks. It then
 * updates each face with optional VFX and return animations. The flags enhanceAction,
 * brightEnhancement, amplifyInsight and enableEnhanceDelay decide whether
 * EndOfActionActivateEffectsOmensAndReset runs at once, after enhanceDelay, or from a die's
 * animation callback.
 */
using GalreNia;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EnhanceAction", menuName = "Data/Battle/Battle Actions/Moonie/Enhance Action")]
    public class EnhanceAction : ChooseDiceAction
    {
        [Header("Action Specifics")]
        [SerializeField] protected int newActionValue;
        [SerializeField] private bool enhanceAction;
        [SerializeField] private bool brightEnhancement;
        [SerializeField] private bool amplifyInsight;
        /// <summary>
        /// When above zero and the dice return to the tray, the end of the action waits this long
        /// after a die's return animation.
        /// </summary>
        [SerializeField][ShowIf("amplifyInsight")] private float amplifyInsightVFXDelay;
        [SerializeField] private bool useOnEnemiesAndCompanions;
        /// <summary>
        /// Read only when useOnEnemiesAndCompanions is set, so it may be left unassigned otherwise.
        /// </summary>
        [SerializeField][ShowIf("useOnEnemiesAndCompanions")] protected CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField][ShowIf("useOnEnemiesAndCompanions")] protected CurrentCompanions currentCompanions;
        [SerializeField] private bool enableEnhanceDelay;
        /// <summary>
        /// The wait before faces update when enableEnhanceDelay is on; brightEnhancement applies it
        /// once for all dice, otherwise once per die.
        /// </summary>
        [SerializeField][ShowIf("enableEnhanceDelay")] private float enhanceDelay;

        [Header("Achievement")]
        [SerializeField] private bool enablePrestidigitationAchievementData;
        [SerializeField][ShowIf("enablePrestidigitationAchievementData")] private AchievementData prestidigitationAchievementData;

        public int NewActionValueWithoutModifiers { get { return newActionValue; } }

        /// <summary>
        /// Returns true on the first qualifying die, checking the hand first and then, only with
        /// useOnEnemiesAndCompanions, corrupted animal and companion dice.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            #region Dice In Hand

            for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount(); i++)
            {
                DiceInstance diceInstance = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i);

                if (CheckEnhance(diceInstance))
                {
                    return true;
                }
            }

            #endregion

            #region Corrupted Animals and Companions

            if (useOnEnemiesAndCompanions)
            {
                for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
                {
                    CorruptedAnimalActivation corruptedAnimalActivation = currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>();
                    // An animal's dice count only once its basic die has spawned. Its boost die
                    // also needs both the spawned and the boosted flag.
                    if (corruptedAnimalActivation.BasicDiceSpawned)
                    {
                        DiceInstance diceInstance = corruptedAnimalActivation.BasicDiceInstance;

                        if (CheckEnhance(diceInstance))
                        {
                            return true;
                        }

                        if (corruptedAnimalActivation.BoostDiceSpawned && corruptedAnimalActivation.IsBoosted)
                        {
                            DiceInstance diceInstanceBoosted = corruptedAnimalActivation.BoostDiceInstance;

                            if (CheckEnhance(diceInstanceBoosted))
                            {
                                return true;
                            }
                        }
                    }
                }

                for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                {
                    CompanionAbility companion = currentCompanions.ActiveCompanions[i].GetComponent<CompanionAbility>();

                    DiceInstance diceInstance = companion.BasicDiceInstance;
                    // A companion die whose action is disabled is skipped even if its face
                    // qualifies.
                    if (diceInstance.ActionEnabled)
                    {
                        if (CheckEnhance(diceInstance))
                        {
                            return true;
                        }
                    }

                    if (companion.IsBoosted)
                    {
                        DiceInstance diceInstanceBoosted = companion.BoostDiceInstance;
                        if (diceInstanceBoosted.ActionEnabled)
                        {
                            if (CheckEnhance(diceInstanceBoosted))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            #endregion

            return false;
        }

        /// <summary>
        /// A Purify first action decides the result on its own, so the second action is checked
        /// only when the first is not Purify. With amplifyInsight, Purify at value 1 qualifies and
        /// Purify at 3 does not; without it, both qualify.
        /// </summary>
        private bool CheckEnhance(DiceInstance diceInstance)
        {
            ActionFace actionFace = diceInstance.ActionFace;

            if (actionFace.BattleAction is PurifyAction)
            {
                if (amplifyInsight)
                {
                    if (diceInstance.ActionFace.ActionValue == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }

            if (actionFace.EnableSecondAction && actionFace.SecondBattleAction is PurifyAction)
            {
                if (amplifyInsight)
                {
                    if (diceInstance.ActionFace.SecondActionValue == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Per-die selection uses the same rule as the cast check.
        /// </summary>
        public override bool CheckCondition(DiceInstance diceInstance)
        {
            return CheckEnhance(diceInstance);
        }

        /// <summary>
        /// With no chosen dice the whole hand is enhanced in place (goBackToDiceTray false). Chosen
        /// dice are animated back to the tray afterwards.
        /// </summary>
        public override void Cast(GameObject source)
        {
            if (diceList.Count == 0)
            {
                for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount(); i++)
                {
                    diceList.Add(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i));
                }

                DefaultCast(false);
            }
            else
            {
                DefaultCast(true);
            }
        }

        private void DefaultCast(bool goBackToDiceTray)
        {
            // Input stays blocked until EndAction runs on whichever path ends this action.
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            // The count and the list grow once per enhanced Purify action, not once per die, so a
            // die with Purify on both actions adds 2 and two entries. Both stay empty under
            // amplifyInsight, and also when enhanceAction is off.
            int diceRefinedAmount = 0;
            List<MoonieOmensHandler.DiceInstanceEnhanced> diceEnhancedList = new List<MoonieOmensHandler.DiceInstanceEnhanced>();
            for (int i = 0; i < diceList.Count; i++)
            {
                bool hasBeenEnhanced = false;

                DiceInstance diceInstance = diceList[i];
                bool enhanceFirstAction = false;
                bool enhanceSecondAction = false;

                if (diceInstance.ActionFace.BattleAction is PurifyAction)
                {
                    if (amplifyInsight)
                    {
                        if (diceInstance.ActionFace.ActionValue == 1)
                        {
                            hasBeenEnhanced = true;
                            enhanceFirstAction = true;
                        }
                    }
                    else
                    {
                        if (enhanceAction)
                        {
                            diceRefinedAmount++;
                            // The entry records the face values before this die's Enhance hook
                            // overwrites them below.
                            diceEnhancedList.Add(new MoonieOmensHandler.DiceInstanceEnhanced(diceInstance, diceInstance.ActionFace.ActionValue, diceInstance.ActionFace.SecondActionValue));
                        }

                        hasBeenEnhanced = true;
                        enhanceFirstAction = true;
                    }
                }

                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is PurifyAction)
                {
                    if (amplifyInsight)
                    {
                        if (diceInstance.ActionFace.SecondActionValue == 1)
                        {
                            hasBeenEnhanced = true;
                            enhanceSecondAction = true;
                        }
                    }
                    else
                    {
                        if (enhanceAction)
                        {
                            diceRefinedAmount++;
                            diceEnhancedList.Add(new MoonieOmensHandler.DiceInstanceEnhanced(diceInstance, diceInstance.ActionFace.ActionValue, diceInstance.ActionFace.SecondActionValue));
                        }

                        hasBeenEnhanced = true;
                        enhanceSecondAction = true;
                    }
                }

                // The values are written only after both actions are checked, so a die with both
                // enhanced gets one shared FinalValue.
                if (enhanceFirstAction & enhanceSecondAction)
                {
                    EnhanceBothActions(diceInstance);
                }
                else if (enhanceFirstAction)
                {
                    EnhanceFirstAction(diceInstance);
                }
                else if (enhanceSecondAction)
                {
                    EnhanceSecondAction(diceInstance);
                }

                // The achievement unlocks for any enemy-owned die in the list, whether or not it
                // was enhanced.
                if (enablePrestidigitationAchievementData)
                {
                    if (!prestidigitationAchievementData.IsUnlocked())
                    {
                        if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.ENEMY)
                        {
                            prestidigitationAchievementData.Unlock();
                        }
                    }
                }

                if (enhanceAction && hasBeenEnhanced)
                {
                    if (IsVFXEnabled())
                    {
                        // A per-die delay applies only with VFX on, enableEnhanceDelay set and
                        // brightEnhancement off. With brightEnhancement the delayed batch further
                        // down updates every die at once.
                        if (enableEnhanceDelay && !brightEnhancement)
                        {
                            int diceIndex = i;
                            ReferenceSingleton<CoroutineHandler>.Instance.Invoke(enhanceDelay,
                                delegate
                                {
                                    // The lambda captures a per-iteration copy of i, so the delay
                                    // uses this die's index; diceInstance is captured per
                                    // iteration too.
                                    SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, diceIndex, diceInstance, diceRefinedAmount, diceEnhancedList);
                                });
                        }
                        else
                        {
                            SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, i, diceInstance, diceRefinedAmount, diceEnhancedList);
                        }
                    }
                    else
                    {
                        SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, i, diceInstance, diceRefinedAmount, diceEnhancedList);
                    }
                }
                else if (hasBeenEnhanced)
                {
                    // Without enhanceAction the faces still update, but with no delay.
                    SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, i, diceInstance, diceRefinedAmount, diceEnhancedList);
                }
            }

            // The sound and the player VFX play once per cast, not per die.
            PlaySFX();
            SpawnSecondVFXOnPlayerPosition(6f);
            PlaySecondSFXWithDelay(diceList.Duplicate());

            // Only the enableEnhanceDelay branch and the no-VFX branch end the action here; the
            // amplifyInsight tray path ends it from a die's callback.
            if (IsVFXEnabled())
            {
                if (enableEnhanceDelay)
                {
                    if (brightEnhancement)
                    {
                        // Bright Enhancement moves the hand now. Face updates and the end of the
                        // action wait for enhanceDelay.
                        ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
                    }

                    if (enableEnhanceDelay)
                    {
                        ReferenceSingleton<CoroutineHandler>.Instance.Invoke(enhanceDelay,
                            delegate
                            {
                                // Reads diceRefinedAmount and diceEnhancedList when the delay
                                // fires, after the loop has finished filling them.
                                if (brightEnhancement)
                                {
                                    for (int i = 0; i < diceList.Count; i++)
                                    {
                                        SpawnVFXAndUpdateDiceInstance(diceList[i]);
                                    }

                                    // This is always true inside the brightEnhancement branch, so
                                    // EndAction receives false here.
                                    bool hasToGoToOriginalPosition = amplifyInsight || brightEnhancement;
                                    EndOfActionActivateEffectsOmensAndReset(!hasToGoToOriginalPosition, diceRefinedAmount, diceEnhancedList);
                                }
                                else
                                {
                                    EndOfActionActivateEffectsOmensAndReset(goBackToDiceTray, diceRefinedAmount, diceEnhancedList);
                                }

                            });
                    }
                }
                else
                {
                    // Here the action is not ended directly. Each die's return callback waits
                    // amplifyInsightVFXDelay, refreshes every face and then ends it.
                    if (amplifyInsight && amplifyInsightVFXDelay > 0f && goBackToDiceTray)
                    {
                        ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
                    }
                    else
                    {
                        EndOfActionActivateEffectsOmensAndReset(goBackToDiceTray, diceRefinedAmount, diceEnhancedList);
                    }
                }
            }
            else
            {
                // Without VFX, faces were updated synchronously in the loop, so the action ends at
                // once.
                EndOfActionActivateEffectsOmensAndReset(goBackToDiceTray, diceRefinedAmount, diceEnhancedList);
            }
        }

        /// <summary>
        /// A hook for subclasses; it gets the dice used in this cast.
        /// </summary>
        protected virtual void PlaySecondSFXWithDelay(List<DiceInstance> diceList)
        {
            //Do Nothing
        }

        /// <summary>
        /// When the dice return to the tray, the face update runs as the return animation's
        /// callback; otherwise it runs at once.
        /// </summary>
        private void SpawnVFXAndUpdateDiceInstance(bool goBackToDiceTray, int i, DiceInstance diceInstance, int diceRefinedAmount, List<MoonieOmensHandler.DiceInstanceEnhanced> diceEnhancedList)
        {
            if (goBackToDiceTray)
            {
                if (IsVFXEnabled())
                {
                    if (brightEnhancement && enableEnhanceDelay)
                    {
                        // No callback here, because the delayed brightEnhancement batch updates
                        // the faces.
                        SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, null, true);
                    }
                    else if (amplifyInsight && amplifyInsightVFXDelay > 0f)
                    {
                        // The amplifyInsight path: after the return animation, the die's VFX
                        // spawns, and after amplifyInsightVFXDelay every listed face is refreshed
                        // and the action ends.
                        SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, delegate { GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstance); ReferenceSingleton<CoroutineHandler>.Instance.Invoke(amplifyInsightVFXDelay,
                            delegate
                            {
                                // A callback that finds the list empty does nothing.
                                if (diceList.Count == 0)
                                {
                                    return;
                                }
                                for (int new_i = 0; new_i < diceList.Count; new_i++)
                                {
                                    diceList[new_i].UpdateDiceFace();
                                }
                                EndOfActionActivateEffectsOmensAndReset(false, diceRefinedAmount, diceEnhancedList);
                            }); }, true);
                    }
                    else
                    {
                        SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, delegate { SpawnVFXAndUpdateDiceInstance(diceInstance); }, false);
                    }
                }
                else
                {
                    SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, delegate { SpawnVFXAndUpdateDiceInstance(diceInstance); }, false);
                }
            }
            else
            {
                SpawnVFXAndUpdateDiceInstance(diceInstance);
            }
        }

        /// <summary>
        /// Attaches a particle VFX to the die when VFX is on, then redraws its face to show the new
        /// values.
        /// </summary>
        private void SpawnVFXAndUpdateDiceInstance(DiceInstance diceInstance)
        {
            if (IsVFXEnabled())
            {
                GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstance);
            }

            diceInstance.UpdateDiceFace();
        }

        /// <summary>
        /// Run statistics and enhance omens are updated only with enhanceAction, using the count
        /// and entries collected in DefaultCast.
        /// </summary>
        private void EndOfActionActivateEffectsOmensAndReset(bool goBackToDiceTray, int diceRefinedAmount, List<MoonieOmensHandler.DiceInstanceEnhanced> diceEnhancedList)
        {
            EndAction(goBackToDiceTray);

            //Player Statistics
            if (enhanceAction)
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AddEnhancedDiceAmount(diceRefinedAmount);
                ReferenceSingleton<MoonieOmensHandler>.Instance.ActivateEnhanceOmens(diceEnhancedList);
            }

            ResetVariables();
        }

        /// <summary>
        /// A virtual hook; the subclass replaces the action as well as the value.
        /// </summary>
        protected virtual void EnhanceFirstAction(DiceInstance diceInstance)
        {
            diceInstance.ActionFace.ActionValue = FinalValue(diceInstance);
        }

        protected virtual void EnhanceSecondAction(DiceInstance diceInstance)
        {
            diceInstance.ActionFace.SecondActionValue = FinalValue(diceInstance);
        }

        protected virtual void EnhanceBothActions(DiceInstance diceInstance)
        {
            int finalValue = FinalValue(diceInstance);
            diceInstance.ActionFace.ActionValue = finalValue;
            diceInstance.ActionFace.SecondActionValue = finalValue;
        }

        /// <summary>
        /// Example: newActionValue 2, research 1 and a Lunar Singularity multiplier of 2 give
        /// (2+1)×2 = 6.
        /// </summary>
        public int FinalValue(DiceInstance diceInstance)
        {
            return GetFinalValueWithoutLunarAnomalyOmen() * ReferenceSingleton<MoonieOmensHandler>.Instance.IsLunarSingularityActiveGetMultiplier(diceInstance);
        }

        /// <summary>
        /// Research adds to the value only in the battle scene and outside the player unlockables
        /// state; elsewhere the base value is returned.
        /// </summary>
        private int GetFinalValueWithoutLunarAnomalyOmen(bool activateFeedback = false)
        {
            int extraResearch = 0;
            if (isOnBattleScene)
            {
                if (!ReferenceSingleton<GameStateManager>.Instance.IsOnPlayerUnlockablesState)
                {
                    extraResearch = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerResearchGetAmount(activateFeedback);
                }
            }
            return newActionValue + extraResearch;
        }

        /// <summary>
        /// The value shown on tags has no Lunar multiplier, because no specific die is known here.
        /// </summary>
        public int FinalValueForTag(bool activateFeedback = false)
        {
            return GetFinalValueWithoutLunarAnomalyOmen(activateFeedback);
        }

        /// <summary>
        /// Returns " (2+1)" for base 2 and research 1, and an empty string when there is no
        /// research bonus.
        /// </summary>
        public string GetResearchModifierText()
        {
            int extraResearch = 0;
            if (isOnBattleScene)
            {
                if (!ReferenceSingleton<GameStateManager>.Instance.IsOnPlayerUnlockablesState)
                {
                    extraResearch = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerResearchGetAmount();
                }
            }

            string researchText = "";
            if (extraResearch > 0)
            {
                researchText = $" ({newActionValue}+{extraResearch})";
            }

            return researchText;
        }
    }
}
