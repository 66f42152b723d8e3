/*
 * Holds the runtime hooks that omens register into, and the entry points that game code calls at
 * matching moments to run them. Single-slot Func hooks act as optional filters: when a slot is
 * empty, the incoming amount passes through unchanged; when it is set, the registered function
 * decides the result. List hooks are broadcasts, and the matching method calls each registered
 * callback in index order with the same arguments. A few plain fields (discount percentages,
 * boolean flags, a dice reward modifier) are read through helpers that turn them into multipliers
 * or apply them to dice. Nothing here adds entries: other code assigns these public fields
 * directly, and this class only stores and dispatches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Astrea {
    public class MiscOmensHandler : ReferenceSingleton<MiscOmensHandler>
    {
        /// <summary>
        /// Marked NonSerialized so Unity neither saves nor shows these runtime hooks. A null slot
        /// means OnPlayerCorruptedDiademOfMadness returns the amount untouched.
        /// </summary>
        [NonSerialized]
        public Func<int, CorruptionPurifyModifierEnum, GameObject, int> OnPlayerCorruptedDiademOfMadnessAction;
        [NonSerialized]
        public Func<int, int> OnPlayerCorruptedFinalModifierOmenAction;
        [NonSerialized]
        public Func<int, int> OnEnemyCorruptedDecimatorSkullModifierOmenAction;
        [NonSerialized]
        public Action<GameObject, GameObject> WickedsCardOmenAction;
        [NonSerialized]
        public Action<GameObject> ResetWickedsCardOmenAction;
        [NonSerialized]
        public BottledAuroraOmenData BottledAuroraOmenData;
        [NonSerialized]
        public Action ShuffleRunesOmenAction;
        [NonSerialized]
        public Func<bool> StarChartAction;
        [NonSerialized]
        public Func<bool> SingularitySextantAction;
        [NonSerialized]
        public Action<int> DivinePrismAction;
        /// <summary>
        /// Percentage taken off a price. GetMeissasDiscountAmount turns it into a multiplier and
        /// treats 0 or below as no discount.
        /// </summary>
        [NonSerialized]
        public int MeissasGiftDiscountAmount = 0;
        [NonSerialized]
        public int SaiphsGiftDiscountAmount = 0;
        [NonSerialized]
        public bool SpectralHarvesterOmenActive = false;
        [NonSerialized]
        public Func<int, int> EntropyHoodOmenAction;
        [NonSerialized]
        public Func<int, int> SleepyPillowOmenAction;
        [NonSerialized]
        public Action<Dice> MysticalMagnetOmenData;
        [NonSerialized]
        public Action WealthBoxOmenAction;
        [NonSerialized]
        public Func<bool> SpicyLollipopOmenAction;
        [NonSerialized]
        public Func<bool> GlassHeartOmenAction;
        /// <summary>
        /// When set, GetModifiedDiceOmenActions replaces each die in a reward list with the die
        /// this modifier returns for it.
        /// </summary>
        [NonSerialized]
        public DiceRewardForgeModifier ForgeSafeDiceRewardForgeModifier;
        [NonSerialized]
        public Action<int, GameObject> ShieldedCrossbowOmenAction;
        [NonSerialized]
        public bool HasStalkingJesterOmen = false;
        /// <summary>
        /// Broadcast lists: each entry is called in index order by the matching Activate method, so
        /// an empty list makes that method do nothing.
        /// </summary>
        [NonSerialized]
        public List<Action<Dice>> OnSpecificDiceUsedActions = new List<Action<Dice>>();
        [NonSerialized]
        public List<Action<Dice>> OnSpecificDiceUsedBeforeCastActions = new List<Action<Dice>>();
        [NonSerialized]
        public List<Action<List<DiceInstance>>> OnPlayerRerollOmenActions = new List<Action<List<DiceInstance>>>();
        [NonSerialized]
        public List<Action<GameObject, int>> OnPlayerCorruptEnemyOmenActions = new List<Action<GameObject, int>>();
        [NonSerialized]
        public List<Action<GameObject, GameObject, int>> OnPlayerCorruptOmenActions = new List<Action<GameObject, GameObject, int>>();
        [NonSerialized]
        public List<Action<GameObject>> OnEnemyOverCorruptedOmenActions = new List<Action<GameObject>>();
        [NonSerialized]
        public List<Action> NewRuneOmenActions = new List<Action>();
        [NonSerialized]
        public List<Action<List<Dice>>> OnStatusDiceDrawnOmenActions = new List<Action<List<Dice>>>();
        /// <summary>
        /// Parallel to CrimsonVaultsReachedGroundZeroInstances. GroundZeroReachedCrimsomVaultOmen
        /// hands each action the instance stored at the same index, so both lists must be filled in
        /// step.
        /// </summary>
        [NonSerialized]
        public List<Action<OmenInstance>> CrimsonVaultsReachedGroundZeroActions = new List<Action<OmenInstance>>();
        [NonSerialized]
        public List<OmenInstance> CrimsonVaultsReachedGroundZeroInstances = new List<OmenInstance>();
        [NonSerialized]
        public List<StartingEffect> SentinelStartingEffectOmenList = new List<StartingEffect>();
        [NonSerialized]
        public List<Action> OnPlayerPlayVirtueOmenAction = new List<Action>();
        [NonSerialized]
        public List<Action> OnPlayerSixCorruptionOmenAction = new List<Action>();
        [NonSerialized]
        public List<Action> OnShuffleDicePoolOmenActions = new List<Action>();

        /// <summary>
        /// Passes the corruption amount, its modifier kind and the source to the registered
        /// function and returns whatever it gives back. With no function registered the input comes
        /// straight back, e.g. 4 in gives 4 out.
        /// </summary>
        public int OnPlayerCorruptedDiademOfMadness(int corruptAmount, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum, GameObject source)
        {
            if (OnPlayerCorruptedDiademOfMadnessAction != null)
            {
                return OnPlayerCorruptedDiademOfMadnessAction.Invoke(corruptAmount, corruptionPurifyModifierEnum, source);
            }
            return corruptAmount;
        }

        /// <summary>
        /// Same pass-through rule for the final corruption step: an empty slot leaves the amount as
        /// it is.
        /// </summary>
        public int OnPlayerCorruptedFinalModifier(int corruptAmount)
        {
            if (OnPlayerCorruptedFinalModifierOmenAction != null)
            {
                return OnPlayerCorruptedFinalModifierOmenAction.Invoke(corruptAmount);
            }
            return corruptAmount;
        }

        public int OnEnemyCorruptedDecimatorSkullModifier(int corruptAmount)
        {
            if (OnEnemyCorruptedDecimatorSkullModifierOmenAction != null)
            {
                return OnEnemyCorruptedDecimatorSkullModifierOmenAction.Invoke(corruptAmount);
            }
            return corruptAmount;

        }

        /// <summary>
        /// Callbacks run synchronously in index order. Count is re-read on every pass, so a
        /// callback that appends to this list during the loop is also run in the same call.
        /// </summary>
        public void ActivateOnDiceUsedOmens(Dice dice)
        {
            for (int i = 0; i < OnSpecificDiceUsedActions.Count; i++)
            {
                OnSpecificDiceUsedActions[i](dice);
            }
        }

        public void ActivateOnDiceUsedOmensBeforeCast(Dice dice)
        {
            for (int i = 0; i < OnSpecificDiceUsedBeforeCastActions.Count; i++)
            {
                OnSpecificDiceUsedBeforeCastActions[i](dice);
            }
        }

        public void ActivateRerollOmens(List<DiceInstance> diceInstaces)
        {
            for (int i = 0; i < OnPlayerRerollOmenActions.Count; i++)
            {
                OnPlayerRerollOmenActions[i](diceInstaces);
            }
        }

        public void ActivateOnCorruptEnemyOmens(GameObject enemyTarget, int corruptAmount)
        {
            for (int i = 0; i < OnPlayerCorruptEnemyOmenActions.Count; i++)
            {
                OnPlayerCorruptEnemyOmenActions[i](enemyTarget, corruptAmount);
            }
        }

        public void ActivateOnCorruptOmens(GameObject target, GameObject source, int corruptAmount)
        {
            for (int i = 0; i < OnPlayerCorruptOmenActions.Count; i++)
            {
                OnPlayerCorruptOmenActions[i](target, source, corruptAmount);
            }
        }

        public void ActivateOnEnemyOverCorruptedOmens(GameObject overCorruptedEnemy)
        {
            for (int i = 0; i < OnEnemyOverCorruptedOmenActions.Count; i++)
            {
                OnEnemyOverCorruptedOmenActions[i](overCorruptedEnemy);
            }
        }

        /// <summary>
        /// Runs the data object's action only when the reference tests true, so an unassigned
        /// BottledAuroraOmenData is skipped.
        /// </summary>
        public void ActivateBottledAuroraOmen()
        {
            if(BottledAuroraOmenData) 
            {
                BottledAuroraOmenData.BottledAuroraOmenAction();
            }
        }

        /// <summary>
        /// Order is fixed: every new-rune callback runs before the single shuffle action.
        /// </summary>
        public void ActivateRuneOmens()
        {
            ActivateNewRuneOmens();
            ActivateShuffleRunesOmen();
        }

        public void ActivateNewRuneOmens()
        {
            for (int i = 0; i < NewRuneOmenActions.Count; i++)
            {
                NewRuneOmenActions[i]();
            }
        }

        public void ActivateShuffleRunesOmen()
        {
            ShuffleRunesOmenAction?.Invoke();
        }

        public void ActivateOnStatusDiceDrawnOmens(List<Dice> diceList)
        {
            for (int i = 0; i < OnStatusDiceDrawnOmenActions.Count; i++)
            {
                OnStatusDiceDrawnOmenActions[i](diceList);
            }
        }

        /// <summary>
        /// Short-circuits to false without calling anything when no function is set. Otherwise it
        /// invokes the function on every query and returns its result, so asking is also
        /// triggering.
        /// </summary>
        public bool IsStarChartActiveActivateAction()
        {
            return StarChartAction != null && StarChartAction();
        }

        public bool IsSingularitySextantActiveActivateAction()
        {
            return SingularitySextantAction != null && SingularitySextantAction();
        }

        public void OnPlayerOrSentinelsCorruptedDivinePrismAction(int corruptionAmount)
        {
            DivinePrismAction?.Invoke(corruptionAmount);
        }

        /// <summary>
        /// Converts the stored percentage to a price multiplier: 25 gives (100 - 25) / 100f = 0.75,
        /// while 0 returns 1 so prices stay unchanged. The float literal makes the division
        /// fractional rather than integer.
        /// </summary>
        public float GetMeissasDiscountAmount()
        {
            return MeissasGiftDiscountAmount > 0 ? (100 - MeissasGiftDiscountAmount) / 100f : 1;
        }

        /// <summary>
        /// Same conversion for the Saiph discount, e.g. 10 gives 0.9.
        /// </summary>
        public float GetSaiphsDiscountAmount()
        {
            return SaiphsGiftDiscountAmount > 0 ? (100 - SaiphsGiftDiscountAmount) / 100f : 1;
        }

        /// <summary>
        /// Reports true while at least one ground-zero action is waiting. It turns false once
        /// GroundZeroReachedCrimsomVaultOmen has cleared them.
        /// </summary>
        public bool IsCrimsomVaultActive()
        {
            return CrimsonVaultsReachedGroundZeroActions.Count > 0;
        }

        public void GroundZeroReachedCrimsomVaultOmen()
        {
            if (CrimsonVaultsReachedGroundZeroActions.Count > 0)
            {
                List<Action<OmenInstance>> tempActions = ListExtensions.Duplicate(CrimsonVaultsReachedGroundZeroActions);
                // Actions are taken out of the registry before any of them runs, so
                // IsCrimsomVaultActive already reads false while they execute unless one registers
                // again.
                CrimsonVaultsReachedGroundZeroActions.Clear();

                // Walks from the last index down to 0, so the most recently registered action runs
                // first. The instance list is indexed with the same i and is not cleared by this
                // method.
                for(int i = tempActions.Count -1; i > -1; i--)
                {
                    Action<OmenInstance> action = tempActions[i];
                    OmenInstance instance = CrimsonVaultsReachedGroundZeroInstances[i];
                    action(instance);
                }
            }
        }

        public void ActivateVirtueOmens()
        {
            for (int i = 0; i < OnPlayerPlayVirtueOmenAction.Count; i++)
            {
                OnPlayerPlayVirtueOmenAction[i]();
            }
        }

        public void ActivateOnPlayerSixCorruptionOmens()
        {
            for (int i = 0; i < OnPlayerSixCorruptionOmenAction.Count; i++)
            {
                OnPlayerSixCorruptionOmenAction[i]();
            }
        }

        public void ActivateOnOnShuffleDicePoolOmenActions()
        {
            for (int i = 0; i < OnShuffleDicePoolOmenActions.Count; i++)
            {
                OnShuffleDicePoolOmenActions[i]();
            }
        }

        /// <summary>
        /// Rewrites the given list in place and returns that same list object. With no forge
        /// modifier set, or with an empty list, the dice come back untouched.
        /// </summary>
        public List<Dice> GetModifiedDiceOmenActions(List<Dice> diceList)
        {
            for (int i = 0; i < diceList.Count; i++)
            {
                if (ForgeSafeDiceRewardForgeModifier != null)
                {
                    diceList[i] = ForgeSafeDiceRewardForgeModifier.GetModifiedDice(diceList[i]);
                }
            }
            return diceList;
        }
    }
}
