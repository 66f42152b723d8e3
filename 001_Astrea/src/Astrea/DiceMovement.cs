/*
 * Moves a dice's transform. It follows the mouse while dragged, shifts non-player dice sideways on
 * turn changes, drops to the rolling depth before a roll and plays curve-driven animations into
 * the hand. Three transforms are involved: the root for position, diceModelHolder for the face
 * shown and diceModelRotationPivot for the in-hand tilt. Hand animations share one
 * AnimationVariables slot, so starting one stops the running one and its completion callback
 * carries over. SetDrawTurnPositionX must run before the turn handlers, because their offsets are
 * added to that stored x.
 */
using UnityEngine;
using GalreNia;
using GalreNia.Variables;

using Random = UnityEngine.Random;
using System;
using GalreNia.References;
using GalreNia.Events;
using DG.Tweening;

namespace Astrea
{
    public class DiceMovement : MonoBehaviour
    {
        #region After Rolling Animation Variables

        [Header("After Rolling Animation")]

        [SerializeField]
        private AnimationCurve afterRollingAnimCurve;
        [SerializeField]
        private float afterRollingAnimDuration;
        [SerializeField]
        private AnimationCurve afterRollingHeightCurve;
        [SerializeField]
        private float afterRollingHeight;
        [SerializeField]
        private AnimationCurve afterRollingRotationCurve;

        #endregion After Rolling Animation Variables

        #region Go Back To Original Position If Not Played Variables

        [Header("Dice In Hand Repositioning Animation")]

        [SerializeField]
        private AnimationCurve diceInHandRepositioningCurve;
        [SerializeField]
        private float diceInHandRepositioningDuration;

        #endregion Go Back To Original Position If Not Played Variables

        #region Variables

        #region Components Variables

        [Header("Components")]

        [SerializeField]
        private DiceInstance diceInstance;
        [SerializeField]
        private Transform diceModelHolder;
        [SerializeField]
        private Transform diceModelRotationPivot;
        [SerializeField]
        private FloatReference diceRollingZPosition;

        #endregion Components Variables

        #region Companions And Enemies Variables

        [Header("Companions And Enemies")]

        [SerializeField]
        private FloatReference parallaxMovementAmountFloatReference;

        #endregion Companions And Enemies Variables

        private AnimationVariables animationVariables = new AnimationVariables();

        private float parallaxMovementAmount => parallaxMovementAmountFloatReference.Value;

        private TweenParams tweenParams;

        /// <summary>
        /// Base x for the parallax moves; it stays 0 until SetDrawTurnPositionX is called.
        /// </summary>
        private float drawTurnPositionX;

        private int rolledDiceFaceIndex => diceInstance.RolledDiceFaceIndex;

        private bool dragging => diceInstance.Dragging;

        /// <summary>
        /// Indexed by the rolled face, so RolledDiceFaceIndex must lie within the manager's
        /// DiceFaceRotation table.
        /// </summary>
        private Vector3 onHandDiceRotation => ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.DiceFaceRotation[rolledDiceFaceIndex];

        #endregion Variables

        #region Unity Methods

        private void Update()
        {
            if (dragging)
            {
                transform.position = ReferenceSingleton<InputManager>.Instance.GetActionInstanceConvertedMousePosition();
            }
        }

        private void Start()
        {
            tweenParams = new TweenParams().SetEase(Ease.OutQuart);
        }

        #endregion Unity Methods

        #region Game Events

        public void SetDrawTurnPositionX(Vector3 position)
        {
            drawTurnPositionX = position.x;
        }

        public void OnStartPlayerTurn()
        {
            MoveDiceWithCameraParallax(parallaxMovementAmount);
        }

        public void OnStartEnemyTurn()
        {
            MoveDiceWithCameraParallax(-parallaxMovementAmount);
        }

        public void OnStartDrawTurn()
        {
            MoveDiceWithCameraParallax(0);
        }

        /// <summary>
        /// Player dice never move. Other dice tween x to drawTurnPositionX plus the offset over 1
        /// s, then store the new x as their original position, so later return animations land
        /// there. For example, with a base of 3 and an amount of 0.5, the player turn ends at 3.5
        /// and the enemy turn at 2.5.
        /// </summary>
        private void MoveDiceWithCameraParallax(float amount)
        {
            if (diceInstance.DiceOwnerEnum != DiceOwnerEnum.PLAYER)
            {
                DOTween.Sequence().Append(transform.DOMoveX(drawTurnPositionX + amount, 1).SetAs(tweenParams)).AppendCallback(() => { diceInstance.SetOriginalPositionAsCurrentPositionX(); });
            }
        }

        #endregion Game Events

        #region Move Dices And Rotate Functions

        /// <summary>
        /// Clears both model rotations so the roll starts from a known orientation.
        /// </summary>
        public void SetupDiceToRoll()
        {
            diceModelRotationPivot.localRotation = Quaternion.identity;
            diceModelHolder.localRotation = Quaternion.identity;

            MoveDiceToDiceRollingPosition();
        }

        /// <summary>
        /// Only z changes; x and y stay where the dice already is.
        /// </summary>
        private void MoveDiceToDiceRollingPosition()
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, diceRollingZPosition.Value);
        }

        #region Coroutines

        /// <summary>
        /// Whatever rotation the root has is moved onto diceModelHolder and the root is reset, so
        /// the model looks unchanged while the root is upright. The holder's start rotation is read
        /// after this transfer. Position lerps along v, lifted by afterRollingHeight times the
        /// height curve at t: with a height of 2 and the curve at 1 mid-way, the dice is 2 units
        /// above the straight path.
        /// </summary>
        public void PlayAnimationAfterDiceDraw(Vector3 endPosition, float rotationX, float rotationZ, Action afterPositionedAction)
        {
            Debug.Log("Playing animation after dice draw", this);

            Quaternion diceModelRotationPivotStartRotation = diceModelRotationPivot.localRotation;
            Quaternion diceModelRotationPivotEndRotation = Quaternion.Euler(rotationX, 0, rotationZ);
            Quaternion storedRotation = transform.rotation;

            transform.rotation = Quaternion.identity;
            diceModelHolder.rotation = storedRotation;

            Vector3 startPosition = transform.position;

            Quaternion diceModelHolderEndRotation = Quaternion.Euler(onHandDiceRotation);
            Quaternion diceModelHolderStartRotation = diceModelHolder.localRotation;

            Action<float, float> animationAction = (t, v) =>
            {
                transform.position = Vector3.Lerp(startPosition, endPosition, v) + Vector3.up * afterRollingHeight * afterRollingHeightCurve.Evaluate(t);

                diceModelHolder.localRotation = Quaternion.Lerp(diceModelHolderStartRotation, diceModelHolderEndRotation, afterRollingRotationCurve.Evaluate(t));
                diceModelRotationPivot.localRotation = Quaternion.Lerp(diceModelRotationPivotStartRotation, diceModelRotationPivotEndRotation, diceInHandRepositioningCurve.Evaluate(t));
            };

            InnerPlayDiceMovementAnimation(afterRollingAnimDuration, afterRollingAnimCurve, animationAction, afterPositionedAction);
        }

        /// <summary>
        /// Position uses the caller's duration and curve, but the pivot tilt still follows
        /// diceInHandRepositioningCurve at t, and the face rotation is not touched.
        /// </summary>
        public void PlayGoBackToOriginalPositionAnimation(Vector3 endPosition, float animationDuration, AnimationCurve animationCurve, float rotationX, float rotationZ, Action afterPositionedAction)
        {
            Debug.Log("Playing go back to original position animation", this);

            Quaternion diceModelRotationPivotStartRotation = diceModelRotationPivot.localRotation;
            Quaternion diceModelRotationPivotEndRotation = Quaternion.Euler(rotationX, 0, rotationZ);

            Vector3 startPosition = transform.position;

            Action<float, float> animationAction = (t, v) =>
            {
                transform.position = Vector3.Lerp(startPosition, endPosition, v);

                diceModelRotationPivot.localRotation = Quaternion.Lerp(diceModelRotationPivotStartRotation, diceModelRotationPivotEndRotation, diceInHandRepositioningCurve.Evaluate(t));
            };

            InnerPlayDiceMovementAnimation(animationDuration, animationCurve, animationAction, afterPositionedAction);
        }

        /// <summary>
        /// Position and tilt both follow v. No callback is passed, so a callback pending from an
        /// interrupted animation is kept and still fires when this one ends.
        /// </summary>
        public void PlayAdjustDicePositionInHand(Vector3 endPosition, float rotationX, float rotationZ)
        {
            Debug.Log("Playing adjust dice position in hand animation", this);

            Quaternion diceModelRotationPivotStartRotation = diceModelRotationPivot.localRotation;
            Quaternion diceModelRotationPivotEndRotation = Quaternion.Euler(rotationX, 0, rotationZ);

            Vector3 startPosition = transform.position;

            Action<float, float> animationAction = (t, v) =>
            {
                transform.position = Vector3.Lerp(startPosition, endPosition, v);

                diceModelRotationPivot.localRotation = Quaternion.Lerp(diceModelRotationPivotStartRotation, diceModelRotationPivotEndRotation, v);
            };

            InnerPlayDiceMovementAnimation(diceInHandRepositioningDuration, diceInHandRepositioningCurve, animationAction);
        }

        /// <summary>
        /// On completion the dice becomes OnHand, the pending callback runs and the handle is
        /// cleared. A stopped routine never gets here, which is why SetupAnimationVariables carries
        /// its callback forward.
        /// </summary>
        private void InnerPlayDiceMovementAnimation(float animationDuration, AnimationCurve animCurve, Action<float, float> animationAction, Action afterPositionedAction = null)
        {
            SetupAnimationVariables(afterPositionedAction);

            // Runs on the shared CoroutineHandler so it survives this object. The stop in
            // SetupAnimationVariables uses the same handler, so it stops it.
            animationVariables.AnimationCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(CoroutineUtility.CurveRoutine(animationDuration, animCurve, (t, v) =>
            {
                animationAction.Invoke(t, v);
            }, () =>
            {
                diceInstance.SetDiceState(DiceState.OnHand);
                animationVariables.AfterPositionedAction?.Invoke();
                animationVariables.AnimationCoroutine = null;
            }, false));
        }

        /// <summary>
        /// Stops any running animation, then turns the pivot so that it keeps only its x angle,
        /// with y and z going to zero.
        /// </summary>
        public void StartFollowingMouseRotationAnimation()
        {
            SetupAnimationVariables(null);

            Quaternion diceModelRotationPivotStartRotation = diceModelRotationPivot.localRotation;
            Quaternion diceModelRotationPivotEndRotation = Quaternion.Euler(diceModelRotationPivot.localEulerAngles.x, 0, 0);

            animationVariables.AnimationCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(CoroutineUtility.CurveRoutine(diceInHandRepositioningDuration, diceInHandRepositioningCurve, (t, v) =>
            {
                diceModelRotationPivot.localRotation = Quaternion.Lerp(diceModelRotationPivotStartRotation, diceModelRotationPivotEndRotation, v);
                animationVariables.AnimationCoroutine = null;
            }));
        }

        /// <summary>
        /// Stops the running animation through the same CoroutineHandler that started it. If one
        /// was running, its pending callback wins and the new one is used only when none was
        /// pending; otherwise the new one replaces it. For example, a draw animation with callback
        /// A interrupted by a go-back with callback B keeps A and drops B.
        /// </summary>
        public void SetupAnimationVariables(Action afterPositionedAction)
        {
            if (animationVariables.AnimationCoroutine != null)
            {
                ReferenceSingleton<CoroutineHandler>.Instance.StopCoroutine(animationVariables.AnimationCoroutine);

                if (animationVariables.AfterPositionedAction == null)
                {
                    animationVariables.AfterPositionedAction = afterPositionedAction;
                }
            }
            else
            {
                animationVariables.AfterPositionedAction = afterPositionedAction;
            }
        }

        #endregion Coroutines

        #endregion Move Dices And Rotate Functions

        /// <summary>
        /// Runs outside animationVariables, so it neither stops nor is stopped by the other
        /// animations.
        /// </summary>
        public void RotateToNewDiceFace(float animationDuration, AnimationCurve animCurve)
        {
            Quaternion diceModelHolderStartRotation = diceModelHolder.rotation;
            Quaternion diceModelHolderEndRotation = Quaternion.Euler(onHandDiceRotation);

            ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(CoroutineUtility.CurveRoutine(animationDuration, animCurve, (t, v) =>
            {
                diceModelHolder.localRotation = Quaternion.Lerp(diceModelHolderStartRotation, diceModelHolderEndRotation, afterRollingRotationCurve.Evaluate(t));
            }));
        }

        /// <summary>
        /// Because this struct is held in a field, assignments to its members here and inside the
        /// lambdas change this instance's stored copy in place.
        /// </summary>
        private struct AnimationVariables
        {
            public Coroutine AnimationCoroutine;
            public Action AfterPositionedAction;
        }
    }
}
