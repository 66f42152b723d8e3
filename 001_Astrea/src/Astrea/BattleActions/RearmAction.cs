/*
 * Rearms companions by rerolling their dice. It gathers each target's dice instances from
 * CompanionAbility, switches them on and hands them to the shared RerollAction with
 * RollDiceActionType.REARM. The area cast waits past BattleHandler's corruption-update frames,
 * drops defeated targets and batches every remaining die into one reroll. The single-target cast
 * does the same work at once. The dice instance currently being cast is prepared through
 * SetupCurrentActionInstanceForRearmReroll instead of being toggled on like the others. Each cast
 * that reaches its targets bumps the run's rearm counter and may unlock an achievement.
 */
using Astrea.AssetsReferences;
using Astrea.References;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea.BattleActions
{

    [CreateAssetMenuAttribute(fileName = "RearmAction",
    menuName = "Data/Battle/Battle Actions/Hevelius/Rearm Action")]
    public class RearmAction : BattleAction
    {
        [Header("Achievement")]
        [SerializeField] private AchievementData astralTinkererAchievementData;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.ActiveCompanions.Count > 0;
        }

        public override void AreaCastTarget(List<GameObject> targets, GameObject source)
        {
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState)
                ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            // The current dice instance is prepared up front here, because the area path later
            // removes it from every target's list and EnableDiceInstances never sees it.
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourceCompanions(source))
            {
                ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);
                SetupCurrentActionInstance();
            }

            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, () =>
            {
                // RemoveAll edits the caller's list. Three targets with one defeated leave two;
                // with all defeated, nothing is rolled and no counter changes.
                targets.RemoveAll((companion) => companion.GetComponent<CorruptionStats>().IsDefeated());

                if (targets.Count > 0)
                {
                    // Counted once per area cast, however many targets remain.
                    CheckAstralTinkererAchievement();

                    //Roll amount
                    List<DiceInstance> diceInstances = new List<DiceInstance>();
                    // Dice from all targets go into a single ExternalCast, while VFX spawn per
                    // target and the sound plays only once.
                    for (int i = 0; i < targets.Count; i++)
                    {
                        CompanionAbility companionAbility = targets[i].GetComponent<CompanionAbility>();
                        diceInstances.AddRange(SetupDiceInstances(companionAbility, true));
                        SpawnVFX(GetVFXOwnerPosition(targets[i]), 4f);
                    }

                    if (IsVFXEnabled())
                        PlaySFX();

                    ReferenceSingleton<AssetsReference>.Instance.RerollAction.ExternalCast(diceInstances, RollDiceActionType.REARM, source: source);
                }
            });
        }

        /// <summary>
        /// Increments RearmedSentinelAmount, then unlocks when RearmedAndRepairedSentinelAmount
        /// reaches the achievement's AchievementVariableAmount. Once that threshold is met, every
        /// later call invokes Unlock again.
        /// </summary>
        private void CheckAstralTinkererAchievement()
        {
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.RearmedSentinelAmount++;
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.RearmedAndRepairedSentinelAmount >= astralTinkererAchievementData.AchievementVariableAmount)
                astralTinkererAchievementData.Unlock();
        }

        /// <summary>
        /// Runs immediately, without the defeated-target filter or the interaction-state change.
        /// The current dice instance stays in the list, so EnableDiceInstances prepares it.
        /// </summary>
        public override void CastTarget(GameObject target, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourceCompanions(source))
                ReferenceSingleton<CursorHandler>.Instance.ToggleCursor(true);

            CheckAstralTinkererAchievement();

            //Roll amount
            CompanionAbility companionAbility = target.GetComponent<CompanionAbility>();
            List<DiceInstance> diceInstances = SetupDiceInstances(companionAbility, false);

            if (IsVFXEnabled())
                PlaySFX();

            SpawnVFX(GetVFXOwnerPosition(target), 4f);

            ReferenceSingleton<AssetsReference>.Instance.RerollAction.ExternalCast(diceInstances, RollDiceActionType.REARM, source: source);
        }


        private List<DiceInstance> SetupDiceInstances(CompanionAbility companionAbility, bool ignoreCurrentDiceInstance)
        {
            // If the current action instance isn't a DiceInstance, the `as` cast gives null and no
            // dice instance is removed.
            List<DiceInstance> diceInstances = companionAbility.GetDiceInstancesToRoll(false);
            if (ignoreCurrentDiceInstance)
                diceInstances.Remove(ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance);

            EnableDiceInstances(diceInstances);
            return diceInstances;
        }

        private void EnableDiceInstances(List<DiceInstance> diceInstances)
        {
            // The casting instance goes through rearm setup; every other die gets both its action
            // flag and its companion-dice flag turned on.
            for (int i = 0; i < diceInstances.Count; i++)
            {
                //Check if it's the action instance casting
                if (diceInstances[i] == ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance)
                    SetupCurrentActionInstance();
                else
                {
                    diceInstances[i].ToggleActionEnabled(true);
                    diceInstances[i].ToggleCompanionDice(true);
                }
            }
        }

        /// <summary>
        /// Requires the current action instance to be a DiceInstance.
        /// </summary>
        private void SetupCurrentActionInstance()
        {
            (ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance as DiceInstance).SetupCurrentActionInstanceForRearmReroll();
        }
    }
}
