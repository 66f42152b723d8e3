/*
 * Runs the dice a unit rolls each turn: one basic dice, plus a boost dice while boosted. It keeps
 * three Dice data fields built from one default dice. It also spawns pooled 3D DiceInstance
 * objects at scene positions and keeps action value modifiers applied to the dice data. Initialize
 * returns spawned instances to the pool and resets per-turn state. Spawn3DDice then spawns new
 * instances or reuses the current ones, randomizing values first if the unit is disoriented.
 * BasicDiceSpawned and BoostDiceSpawned track which instance fields hold pooled objects, and
 * ActivationAnimation plays a lunge before invoking the dice action.
 */
using System.Collections;
using System.Collections.Generic;
using GalreNia.Variables;
using UnityEngine;
using System.Linq;
using NaughtyAttributes;

namespace Astrea
{
    public class UnitsDiceActivation : MonoBehaviour
    {
        [Header("Attack animation")]
        [SerializeField] protected float attackAnimationDuration;
        [SerializeField] AnimationCurve attackAnimationCurve;
        [SerializeField] float attackingAnimationMovementAmount;
        [Header("Data")]
        [SerializeField] ActionInstanceData actionInstanceData;
        [Header("Components")]
        [SerializeField] GameObject diceInstance3DPrefab;
        [SerializeField] DiceOwnerEnum diceOwnerEnum;
        [SerializeField] UnitEffects unitEffects;
        [SerializeField] FloatReference diceRollingZPosition;
        [SerializeField] SpriteControl spriteControl;
        [Header("Positions")]
        [SerializeField] private Transform oneDiceSpawnTransform;
        /// <summary>
        /// Drops z, divides by perspectiveToOrthographicCameraAmount (1.034), then adds the height
        /// adjustment. For example, a transform at (2.068, 1.034, 5) gives (2, 1, 0) plus the
        /// adjustment.
        /// </summary>
        private Vector3 oneDiceSpawnPosition => oneDiceSpawnTransform.position.ZeroZ() / perspectiveToOrthographicCameraAmount + GetDiceHeightAdjustment();
        [SerializeField] private Transform basicDiceSpawnTransform;
        private Vector3 basicDiceSpawnPosition => basicDiceSpawnTransform.position.ZeroZ() / perspectiveToOrthographicCameraAmount + GetDiceHeightAdjustment();
        [SerializeField] private Transform boostDiceSpawnTransform;
        private Vector3 boostDiceSpawnPosition => boostDiceSpawnTransform.position.ZeroZ() / perspectiveToOrthographicCameraAmount + GetDiceHeightAdjustment();

        [Header("Runtime")]
        [SerializeField] protected Dice defaultDice;
        [SerializeField] protected Dice basicDice;
        [SerializeField] protected Dice boostDice;
        [SerializeField] protected DiceInstance basicDiceInstance;
        public DiceInstance BasicDiceInstance => basicDiceInstance;
        [SerializeField] protected DiceInstance boostDiceInstance;
        public DiceInstance BoostDiceInstance => boostDiceInstance;
        [ShowNonSerializedField] protected bool boosted;
        protected bool hideDiceFace;
        /// <summary>
        /// Set through SpawnDice's out parameter and cleared by StoreDice; while true,
        /// basicDiceInstance holds a pooled object that must be stored before it is dropped.
        /// </summary>
        public bool BasicDiceSpawned;
        public bool BoostDiceSpawned;
        public bool IsBoosted => boosted;
        public void TurnOnBoosted()
        {
            boosted = true;
        }

        public List<ActionValueModifier> ActionValueModifiers => actionValueModifiers;
        private List<ActionValueModifier> actionValueModifiers = new List<ActionValueModifier>();
        private float perspectiveToOrthographicCameraAmount = 1.034f;
        private Transform skeletonTransform => spriteControl.SkeletonTransform;
        private Vector3 idlePosition;
        /// <summary>
        /// Holds the skeleton position at the end of the last lunge, so InitializeWithoutStoreDice
        /// can tell whether anything has moved the skeleton since.
        /// </summary>
        private Vector3 lungedPosition = Vector3.one * 100000;
        /// <summary>
        /// Base returns zero; subclasses can override it to shift all three dice spawn positions at
        /// once.
        /// </summary>
        protected virtual Vector3 GetDiceHeightAdjustment()
        {
            return Vector3.zero;
        }

        /// <summary>
        /// StoreDice already stores the boost instance when the basic one was spawned, so the reset
        /// runs with tryStoreBoostedDice false.
        /// </summary>
        public virtual void Initialize(Dice defaultDice)
        {
            StoreDice();
            InitializeWithoutStoreDice(defaultDice, false);
        }
        public void InitializeWithoutStoreDice(Dice defaultDice, bool tryStoreBoostedDice = false)
        {
            // Vector3.one * 100000 marks that the idle pose has not been captured yet.
            // ActivationAnimation records the real skeleton position the first time it runs after
            // this reset. A skeleton still where the last lunge left it is first put back on the
            // idle pose; one placed anew since (spawn, new slot) is left where it is.
            if (lungedPosition != Vector3.one * 100000 && skeletonTransform.position == lungedPosition) skeletonTransform.position = idlePosition;
            lungedPosition = idlePosition = Vector3.one * 100000;
            actionValueModifiers.Clear();
            hideDiceFace = false;
            // StoreBoostDice only acts while boosted is still true, so it has to run before
            // boosted is cleared below.
            if (tryStoreBoostedDice) StoreBoostDice();

            // If dice are already spawned set the position of the spawned dice back to the original position regarless of whether it was spawned or not this turn
            if (tryStoreBoostedDice && BasicDiceSpawned)
                basicDiceInstance.SetOriginalPosition(oneDiceSpawnPosition + Vector3.right * 0.2f);

            boosted = false;
            // Each field gets the result of its own call on the passed dice; ResetDice and Boosted
            // later rebuild from this.defaultDice.
            this.defaultDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            this.basicDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            this.boostDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
        }

        /// <summary>
        /// Rebuilds only the three Dice fields; boosted, hideDiceFace, modifiers, skeleton
        /// positions and spawned instances keep their current state.
        /// </summary>
        public void InitializeWithoutStoreDiceWithoutResettingEmpowerAndHideDiceface(Dice defaultDice)
        {
            this.defaultDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            this.basicDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            this.boostDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
        }

        /// <summary>
        /// Assumes basicDiceInstance is spawned; the boost instance is refreshed only while
        /// boosted.
        /// </summary>
        public void UpdateDiceInstances()
        {
            basicDiceInstance.UpdateDice(basicDice);
            basicDiceInstance.UpdateDiceFace(false);
            if (boosted)
            {
                boostDiceInstance.UpdateDice(boostDice);
                boostDiceInstance.UpdateDiceFace(false);
            }
        }
        /// <summary>
        /// Subclasses may override; the base counts the boost dice only while boosted.
        /// </summary>
        public virtual int GetDiceAmount()
        {
            if (!boosted) return 1;
            else return 2;
        }
        /// <summary>
        /// Null instances are skipped. With ignoreDisabledActions, instances whose ActionEnabled is
        /// false are also skipped. For example, boosted with the boost instance disabled returns
        /// only the basic instance.
        /// </summary>
        public virtual List<DiceInstance> GetDiceInstancesToRoll(bool ignoreDisabledActions = false)
        {
            List<DiceInstance> diceInstancesToRoll = new List<DiceInstance>();
            if (basicDiceInstance != null)
            {
                if (ignoreDisabledActions)
                {
                    if (basicDiceInstance.ActionEnabled)
                        diceInstancesToRoll.Add(basicDiceInstance);
                }
                else
                    diceInstancesToRoll.Add(basicDiceInstance);
            }

            if (boosted && boostDiceInstance != null)
            {
                if (ignoreDisabledActions)
                {
                    if (boostDiceInstance.ActionEnabled)
                        diceInstancesToRoll.Add(boostDiceInstance);
                }
                else
                    diceInstancesToRoll.Add(boostDiceInstance);
            }

            return diceInstancesToRoll;
        }

        /// <summary>
        /// CheckDisoriented runs first so the randomized data is what the instances receive. On the
        /// first spawn, basic goes to oneDiceSpawnPosition, or to basicDiceSpawnPosition when
        /// boosted, with boost beside it. Later calls reuse the instances and spawn the boost dice
        /// only if it is still missing.
        /// </summary>
        public virtual void Spawn3DDice()
        {
            CheckDisoriented();

            if (!BasicDiceSpawned)
            {
                var position = oneDiceSpawnPosition;
                if (boosted)
                {
                    position = basicDiceSpawnPosition;
                    SpawnDice(out boostDiceInstance, out BoostDiceSpawned, boostDiceSpawnPosition);
                    InitializeDice(boostDiceInstance, boostDice, boostDiceSpawnPosition);
                }
                SpawnDice(out basicDiceInstance, out BasicDiceSpawned, position);
                InitializeDice(basicDiceInstance, basicDice, position);
            }
            else
            {
                var position = oneDiceSpawnPosition;
                if (boosted)
                {
                    position = basicDiceSpawnPosition;
                    if (!BoostDiceSpawned)
                    {
                        SpawnDice(out boostDiceInstance, out BoostDiceSpawned, boostDiceSpawnPosition);
                        InitializeDice(boostDiceInstance, boostDice, boostDiceSpawnPosition);
                    }
                    else
                        UpdateDiceAndSetupToRoll(boostDiceInstance, boostDice);

                    // While boosted, the basic dice moves from the single-dice slot to its side
                    // slot so the two dice do not overlap.
                    basicDiceInstance.SetNewPosition(position);
                    UpdateDiceAndSetupToRoll(basicDiceInstance, basicDice);
                }
                else
                    UpdateDiceAndSetupToRoll(basicDiceInstance, basicDice);
            }
        }
        /// <summary>
        /// Replaces the dice data with whatever unitEffects.RandomizeValue returns; boostDice is
        /// touched only while boosted.
        /// </summary>
        private void CheckDisoriented()
        {
            if (unitEffects.IsDisoriented())
            {
                basicDice = unitEffects.RandomizeValue(basicDice);
                if (boosted)
                {
                    boostDice = unitEffects.RandomizeValue(boostDice);
                }
            }
        }
        /// <summary>
        /// Pulls an object from the pool by prefab name, pushed along z by diceRollingZPosition.
        /// For example, position (1, 2, 0) with a value of 3 spawns at (1, 2, 3). The out flag
        /// marks the instance as owned.
        /// </summary>
        private void SpawnDice(out DiceInstance diceInstance, out bool diceSpawned, Vector3 position)
        {
            var spawnedDiceInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3DPrefab.name, position + (Vector3.forward * diceRollingZPosition.Value));
            diceInstance = spawnedDiceInstance.GetComponent<DiceInstance>();
            diceSpawned = true;
        }
        private void InitializeDice(DiceInstance diceInstance, Dice dice, Vector3 position)
        {
            diceInstance.Initialize(dice, actionInstanceData, gameObject, diceOwnerEnum, hideDiceFace);
            diceInstance.SetOriginalPosition(position);
            diceInstance.SetupDiceToRoll();
        }
        /// <summary>
        /// Used for instances already spawned: re-enables their action and pushes the current dice
        /// data without creating a new object.
        /// </summary>
        private void UpdateDiceAndSetupToRoll(DiceInstance diceInstance, Dice dice)
        {
            diceInstance.SetupDiceToRoll();
            diceInstance.ToggleActionEnabled(true);
            diceInstance.UpdateDice(dice);
            diceInstance.UpdateDiceFace(false);
        }

        /// <summary>
        /// Turning boost off stores the boost instance and moves the basic dice back to the
        /// single-dice slot. Turning it on only rebuilds boostDice from defaultDice; its instance
        /// appears on the next Spawn3DDice.
        /// </summary>
        public void Boosted(bool boost)
        {
            boosted = boost;
            if (!boost)
            {
                if (BoostDiceSpawned)
                {
                    BoostDiceSpawned = false;
                    boostDiceInstance.StoreDiceInstance();
                    boostDiceInstance = null;
                    basicDiceInstance.SetNewPosition(oneDiceSpawnPosition);
                }
            }
            else
            {
                boostDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            }

        }

        /// <summary>
        /// Keeps at most one modifier per BattleActionInteractionEnum: a second call with the same
        /// enum overwrites the stored amount instead of adding an entry. The whole list is then
        /// applied to defaultDice and basicDice, and to boostDice only while boosted. Faces of
        /// spawned instances are refreshed.
        /// </summary>
        public void ToggleActionValueModifier(ActionValueModifier actionValueModifier)
        {
            ActionValueModifier actionValueModifierTemp = GetActionValueModifier(actionValueModifier.BattleActionInteractionEnum);
            if (actionValueModifierTemp == null)
            {
                actionValueModifiers.Add(actionValueModifier);
            }
            else
            {
                actionValueModifierTemp.ActionValueModifierAmount = actionValueModifier.ActionValueModifierAmount;
            }

            defaultDice.ToggleActionValueModifier(actionValueModifiers);
            basicDice.ToggleActionValueModifier(actionValueModifiers);
            if (BasicDiceSpawned)
                basicDiceInstance.UpdateDiceFace(true);
            if (boosted)
            {
                boostDice.ToggleActionValueModifier(actionValueModifiers);
                if (BoostDiceSpawned)
                    boostDiceInstance.UpdateDiceFace(true);
            }
        }


        /// <summary>
        /// Linear search that returns the first modifier with a matching enum, or null when none
        /// matches.
        /// </summary>
        private ActionValueModifier GetActionValueModifier(BattleActionInteractionEnum battleActionInteractionEnum)
        {
            for (int i = 0; i < actionValueModifiers.Count; i++)
            {
                if (actionValueModifiers[i].BattleActionInteractionEnum == battleActionInteractionEnum)
                    return actionValueModifiers[i];
            }
            return null;
        }
        /// <summary>
        /// Replaces both dice with the OptimizeEffect results, then reapplies the stored modifiers
        /// to the new dice.
        /// </summary>
        public void TurnPurifiesIntoNewAction(OptimizeEffect optimizeEffect)
        {
            basicDice = optimizeEffect.TurnPurifiesIntoNewAction(basicDice);
            boostDice = optimizeEffect.TurnPurifiesIntoNewAction(boostDice);
            UpdateActionValueModifier();
        }

        /// <summary>
        /// Writes straight onto each instance's current ActionFace, setting both the current and
        /// New values. KeepChangesForBattle makes ResetDice rebuild the face from these New values.
        /// Needs basicDiceInstance spawned, and boostDiceInstance too while boosted. Returns the
        /// instances it changed.
        /// </summary>
        public List<DiceInstance> TransfigureDiceFace(Astrea.BattleActions.BattleAction battleAction, int actionValue)
        {
            var diceInstancesReturned = new List<DiceInstance>();

            diceInstancesReturned.Add(basicDiceInstance);
            basicDiceInstance.ActionFace.BattleAction = battleAction;
            basicDiceInstance.ActionFace.NewBattleAction = battleAction;
            basicDiceInstance.ActionFace.ActionValue = actionValue;
            basicDiceInstance.ActionFace.NewActionValue = actionValue;
            basicDiceInstance.ActionFace.EnableSecondAction = false;
            basicDiceInstance.ActionFace.KeepChangesForBattle = true;
            basicDiceInstance.UpdateDiceFace(true);
            if (boosted)
            {
                diceInstancesReturned.Add(boostDiceInstance);
                boostDiceInstance.ActionFace.BattleAction = battleAction;
                boostDiceInstance.ActionFace.NewBattleAction = battleAction;
                boostDiceInstance.ActionFace.ActionValue = actionValue;
                boostDiceInstance.ActionFace.NewActionValue = actionValue;
                boostDiceInstance.ActionFace.EnableSecondAction = false;
                boostDiceInstance.ActionFace.KeepChangesForBattle = true;
                boostDiceInstance.UpdateDiceFace(true);
            }
            UpdateActionValueModifier();
            return diceInstancesReturned;
        }

        /// <summary>
        /// Rebuilds the dice from defaultDice and carries over faces marked KeepChangesForBattle.
        /// The check is skipped when the default dice's first face is a ChaoticAction or
        /// RecycleAction, which gives a plain rebuild. For example, faces [A, B, C] with B kept at
        /// NewActionValue 5 give default A and C plus a new B valued 5. Modifiers are then
        /// reapplied and the instance updated.
        /// </summary>
        protected void ResetDice(ref Dice dice, DiceInstance diceInstance)
        {
            bool containDiceWithChanges = false;

            if (!(defaultDice.GetDiceFaces().First().BattleAction is Astrea.BattleActions.ChaoticAction) &&
                !(defaultDice.GetDiceFaces().First().BattleAction is Astrea.BattleActions.RecycleAction))
                for (int i = 0; i < dice.GetDiceFaces().Length; i++)
                {
                    if (dice.GetDiceFaces()[i].KeepChangesForBattle)
                        containDiceWithChanges = true;
                }

            if (containDiceWithChanges)
            {
                var newDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
                for (int i = 0; i < dice.GetDiceFaces().Length; i++)
                {
                    var diceFaceTemp = dice.GetDiceFaces()[i];
                    if (diceFaceTemp.KeepChangesForBattle)
                    {
                        // The kept face is built from its New values so the changed action becomes
                        // its base. The New fields and keep flag are set again so the face
                        // survives later resets too.
                        newDice.GetDiceFaces()[i] = new DiceFace(diceFaceTemp.FaceName, diceFaceTemp.NewActionValue, diceFaceTemp.NewBattleAction);
                        newDice.GetDiceFaces()[i].NewActionValue = diceFaceTemp.NewActionValue;
                        newDice.GetDiceFaces()[i].NewBattleAction = diceFaceTemp.NewBattleAction;
                        newDice.GetDiceFaces()[i].KeepChangesForBattle = true;
                    }
                }
                dice = newDice;
            }
            else dice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            UpdateActionValueModifier();
            diceInstance.UpdateDice(dice);
            diceInstance.UpdateDiceFace(false);
        }
        /// <summary>
        /// Each entry matches itself in ToggleActionValueModifier, so the list length stays the
        /// same. Each call applies the full list, so n modifiers give n passes over the dice. An
        /// empty list leaves the dice untouched.
        /// </summary>
        public void UpdateActionValueModifier()
        {
            for (int i = 0; i < actionValueModifiers.Count; i++)
            {
                ToggleActionValueModifier(actionValueModifiers[i]);
            }
        }

        /// <summary>
        /// Does nothing unless the basic dice is spawned; the boost instance is stored with it only
        /// while boosted.
        /// </summary>
        public void StoreDice()
        {
            if (BasicDiceSpawned)
            {
                basicDiceInstance.StoreDiceInstance();
                basicDiceInstance = null;
                BasicDiceSpawned = false;
                StoreBoostDice();
            }
        }

        /// <summary>
        /// Only acts while boosted, so callers that clear boosted must call this first.
        /// </summary>
        private void StoreBoostDice()
        {
            if (boosted)
            {
                if (BoostDiceSpawned)
                {
                    boostDiceInstance.StoreDiceInstance();
                    boostDiceInstance = null;
                    BoostDiceSpawned = false;
                }
            }
        }
        /// <summary>
        /// Captures the idle position on the first run after a reset and snaps the skeleton back to
        /// it if it has moved. It then moves right by attackingAnimationMovementAmount over
        /// attackAnimationDuration, following the curve value v. For example, an idle x of 0 and an
        /// amount of 0.5 reach x 0.5 when v is 1.
        /// </summary>
        public IEnumerator ActivationAnimation(System.Action activateDiceAction)
        {
            if (idlePosition == Vector3.one * 100000) idlePosition = skeletonTransform.position;
            if (skeletonTransform.position != idlePosition)
                skeletonTransform.position = idlePosition;
            var startingPosition = skeletonTransform.position;
            var finalPosition = skeletonTransform.position + Vector3.right * attackingAnimationMovementAmount;
            yield return StartCoroutine(CoroutineUtility.CurveRoutine(attackAnimationDuration, attackAnimationCurve,
            (float t, float v) =>
            {
                skeletonTransform.position = Vector3.Lerp(startingPosition, finalPosition, v);
            }));
            // Recorded so the next InitializeWithoutStoreDice can see whether the skeleton is
            // still at the lunge end and restore the idle pose.
            lungedPosition = skeletonTransform.position;
            // The dice action fires only after the lunge finishes. The skeleton is left at the
            // final position until the next activation or initialization resets it.
            activateDiceAction?.Invoke();
        }
    }
}
