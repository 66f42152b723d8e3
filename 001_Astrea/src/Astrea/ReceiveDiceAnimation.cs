/*
 * Flies a received die's spinning preview to the button of its destination bag, then shrinks it
 * and hands its pieces back to the pool. Initialize stores the bag, dice and inventory data and
 * builds the preview; StartAnimation must follow. The coroutine picks the target, arc and sound by
 * bag, then runs movement, an early glow stop and a delayed shrink in parallel. On arrival it
 * updates the pool text and stores the trail, the model and this object.
 */
using DG.Tweening;
using FMODUnity;
using GalreNia.Variables;
using Rewired;
using System.Collections;
using UnityEngine;

namespace Astrea
{
    public class ReceiveDiceAnimation : MonoBehaviour
    {
        [Header("Animation")]
        [SerializeField] private float movementDuration;
        [SerializeField] private AnimationCurve movementCurve;
        [SerializeField] private AnimationCurve movementCurveDicePool;
        [SerializeField] private AnimationCurve movementCurveDicePoolLeftDice;
        [SerializeField] private AnimationCurve heightCurve;
        [SerializeField] private float height;
        [SerializeField] private float heightDicePool;
        [SerializeField] private float heightDicePoolLeftDice;
        [SerializeField] private AnimationCurve scaleCurve;
        [SerializeField] private float scaleDuration;
        [SerializeField] private float startScallingDelay;
        [SerializeField] private TransformReference discardPoolButtonTransformReference;
        [SerializeField] private TransformReference diceBagButtonTransformReference;
        [SerializeField] private TransformReference dicePoolButtonTransformReference;
        [SerializeField] private FloatReference diceRollingZPosition;

        [SerializeField] private DiceVisuals diceVisuals;

        [Header("SFX")]
        [SerializeField] private EventReference uiDeckShuffleIn;
        [SerializeField] private EventReference commonGainDiceSFX;

        public FloatReference DiceRollingZPosition { get => diceRollingZPosition; }
        public DiceVisuals DiceVisuals { get => diceVisuals; }

        private Dice dice;
        private BagEnum bagEnum;
        private PlayerDiceInventoryData playerDiceInventoryData;
        private int amount;

        public void Initialize(BagEnum bagEnum, Dice dice, PlayerDiceInventoryData playerDiceInventoryData, int amount= 1, bool epic = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            this.dice = dice;
            this.bagEnum = bagEnum;
            this.playerDiceInventoryData = playerDiceInventoryData;
            this.amount = amount;
            diceVisuals.InitializeAsDicePreview(dice, true, compendiumItemState);


        }

        public void StartAnimation(bool reshuffling = false)
        {
            StartCoroutine(ReceivingDiceAnimation(reshuffling));
        }

        private IEnumerator ReceivingDiceAnimation(bool reshuffling = false)
        {
            // The start position is read one frame later, so placement done right after
            // StartAnimation in the same frame is picked up.
            yield return InvokeAlternatives.WaitOneFrame();

            Vector3 startPosition = transform.position;

            Vector3 targetPosition;            

            Vector3 heightDirection;
            float heightToUse;
            
            float xOffset = .35f;
            float yOffset = .15f;

            // The target is the matching button with ZeroZ applied, moved to the rolling z. The
            // draw pool adds (0.35, 0.15), the discard pool (-0.35, 0.15), and other bags add no x
            // or y shift.
            if (bagEnum == BagEnum.DrawPool)
            {
                targetPosition = diceBagButtonTransformReference.value.position.ZeroZ() + new Vector3(xOffset, yOffset, diceRollingZPosition.Value);
            }
            else if (bagEnum == BagEnum.Discard)
            {
                targetPosition = discardPoolButtonTransformReference.value.position.ZeroZ() + new Vector3(-xOffset, yOffset, diceRollingZPosition.Value);
               
            }
            else
            {                
                targetPosition = dicePoolButtonTransformReference.value.position.ZeroZ() + new Vector3(0, 0, diceRollingZPosition.Value);             
                // Only this third case plays a gain sound: the tier's own sound when enabled,
                // otherwise the shared one.
                if (dice.DiceTier.EnableCustomGainDiceSFX)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(dice.DiceTier.GainDiceSFX);
                }
                else
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(commonGainDiceSFX);
                }
            }

            AnimationCurve animationCurveToUse;

            if (bagEnum == BagEnum.DrawPool)
            {
                // Draw-pool dice left of x = -0.5 arc downward with their own curve and height.
                // Other draw-pool dice bow to the left, and every other bag arcs upward.
                if (transform.position.x < -.5f)
                {
                    heightDirection = Vector3.down;
                    animationCurveToUse = movementCurveDicePoolLeftDice;
                    heightToUse = heightDicePoolLeftDice;
                }
                else
                {
                    heightDirection = Vector3.left;
                    animationCurveToUse = movementCurveDicePool;
                    heightToUse = heightDicePool;
                }
            }
            else
            {
                heightDirection = Vector3.up;
                animationCurveToUse = movementCurve;
                heightToUse = height;
            }

            StartCoroutine(CoroutineUtility.CurveRoutine(movementDuration, animationCurveToUse, (t, v) =>
            {
                // LerpUnclamped lets the movement curve overshoot the target, while the arc uses
                // raw time t. For example, with height 2 and a height curve of 1 at t = 0.5, the
                // die sits 2 units off the straight line at mid-flight.
                transform.position = Vector3.LerpUnclamped(startPosition, targetPosition, v) + heightDirection * heightToUse * heightCurve.Evaluate(t);
            }, () =>
            {
                // Reshuffles skip the pool text update.
                if (!reshuffling)
                {
                    playerDiceInventoryData.UpdateDicePoolText();
                }  
                diceVisuals.StoreDiceTrailParticles();
                diceVisuals.StoreDiceModel();
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
                
                // The shuffle-in sound plays on arrival for every bag except the draw pool.
                if (bagEnum != BagEnum.DrawPool)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiDeckShuffleIn);
                }                
            }, false));

            // The glow stops 0.1 seconds before the movement ends.
            InvokeAlternatives.Invoke(this, movementDuration- .1f, () =>
            {
                diceVisuals.StopGlowParticle();
            });


            


            // The delay counts from the start of the movement, because the movement coroutine runs
            // on its own.
            yield return new WaitForSeconds(startScallingDelay);
            StartCoroutine(CoroutineUtility.CurveRoutine(scaleDuration, scaleCurve, (t, v) =>
            {
                // Lerps from the current scale on each step, so the shrink compounds: from 0.5
                // with v = 0.5 it drops to 0.25, and it reaches zero once v hits 1.
                Vector3 startScale = diceVisuals.transform.localScale;
                diceVisuals.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, v);
            }));
        }

        public void StoreWithNoAnimation()
        {
            // Returns only the preview trail and the model; unlike the animated path, this object
            // itself is not stored.
            diceVisuals.StoreDicePreview();            
        }


    }



}
