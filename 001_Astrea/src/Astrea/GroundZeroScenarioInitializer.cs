/*
 * Animates the Ground Zero backdrop when the scene starts. Rocks and background layers drift back
 * and forth with random ranges and speeds, and one group of objects rocks around the z axis. Back
 * and fixed ruins run as coroutines that start each ruin on a looping pass with random gaps. Front
 * ruins take turns: one random child of a shared parent is shown, the parent slides across, and on
 * completion a fresh pass is scheduled after a random delay through the CoroutineHandler
 * singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using GalreNia;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Astrea
{
    public class GroundZeroScenarioInitializer : MonoBehaviour
    {
        [Header("Floating Rocks")]
        [SerializeField]
        private Transform[] rocks;
        [SerializeField]
        private RangedFloat rocksRandomMovementRangeX;
        [SerializeField]
        private RangedFloat rocksRandomMovementRangeY;
        [SerializeField]
        private RangedFloat rocksRandomSpeedRange;
        [SerializeField]
        private Ease rocksEase;

        [Header("Floating Background")]
        [SerializeField]
        private Transform[] backgrounds;
        [SerializeField]
        private RangedFloat backgroundsRandomMovementRangeX;
        [SerializeField]
        private RangedFloat backgroundsRandomMovementRangeY;
        [SerializeField]
        private RangedFloat backgroundsRandomSpeedRange;

        [SerializeField]
        private Transform ObjectsToBalanceTransform;
        [SerializeField]
        private float balanceRotation;
        [SerializeField]
        private float balanceSpeed;

        [Header("Floating Ruins")]
        [SerializeField]
        private float ruinsMovementAmount;
        [SerializeField]
        private RangedFloat ruinsSpawnDelayRange;
        [SerializeField]
        private RangedFloat ruinsStartingSpawnDelayRange;
        [SerializeField]
        private RuinMovementAnimation[] fixedRuinMovementAnimations;
        [SerializeField]
        private RuinMovementAnimation[] ruinBackMovementAnimations;
        [SerializeField]
        private RuinMovementAnimation[] ruinFrontMovementAnimations;
        [SerializeField]
        private Transform ruinFrontParent;
        /// <summary>
        /// Captured in Start before any tween moves the parent; each front-ruin pass snaps back to
        /// it.
        /// </summary>
        private Vector3 ruinFrontParentOriginalPosition;

        private void Start()
        {
            // Must come before InitializeRuins, since the front-ruin cycle resets the parent to
            // this value.
            ruinFrontParentOriginalPosition = ruinFrontParent.position;
            InitializeRocksAndBackground();
            InitializeRuins();
        }

        private void InitializeRocksAndBackground()
        {
            // Floating Rocks Animation
            TweenParams commonTweenParams = new TweenParams().SetEase(rocksEase).SetLoops(-1, LoopType.Yoyo).SetSpeedBased(true).SetRelative(true);

            for (int i = 0; i < rocks.Length; i++)
            {
                float rockSpeed = Random.Range(rocksRandomSpeedRange.minValue, rocksRandomSpeedRange.maxValue);
                // Random.Range(0, 2) on ints returns 0 or 1, so the x offset is flipped to
                // negative half the time; the y offset keeps the sign of its range.
                float rockRangeX = Random.Range(rocksRandomMovementRangeX.minValue, rocksRandomMovementRangeX.maxValue) * (Random.Range(0, 2) == 0 ? 1f : -1f);
                
                // X and Y share one speed, so with speed-based tweens a longer offset simply takes
                // longer.
                rocks[i].DOLocalMoveX(rockRangeX, rockSpeed).SetAs(commonTweenParams);
                rocks[i].DOLocalMoveY(Random.Range(rocksRandomMovementRangeY.minValue, rocksRandomMovementRangeY.maxValue), rockSpeed).SetAs(commonTweenParams);
            }

            // Floating Background Animation
            for (int i = 0; i < backgrounds.Length; i++)
            {
                float backgroundsSpeed = Random.Range(backgroundsRandomSpeedRange.minValue, backgroundsRandomSpeedRange.maxValue);
                float backgroundsRangeX = Random.Range(backgroundsRandomMovementRangeX.minValue, backgroundsRandomMovementRangeX.maxValue) * (Random.Range(0, 2) == 0 ? 1f : -1f);
                
                backgrounds[i].DOLocalMoveX(backgroundsRangeX, backgroundsSpeed).SetAs(commonTweenParams);
                backgrounds[i].DOLocalMoveY(Random.Range(backgroundsRandomMovementRangeY.minValue, backgroundsRandomMovementRangeY.maxValue), backgroundsSpeed).SetAs(commonTweenParams);
            }
            
            // Balance Scenario 
            ObjectsToBalanceTransform.transform.rotation = Quaternion.Euler(0f, 0f, -balanceRotation);
            ObjectsToBalanceTransform.DOLocalRotate(new Vector3(0f, 0f, balanceRotation), balanceSpeed).SetAs(commonTweenParams);
        }

        private void InitializeRuins()
        {
            // Triggers back ruins animation with a delay
            StartCoroutine(SpawnRuinsWithDelay(ruinBackMovementAnimations));
            // The back and fixed groups run as separate coroutines, so their timings interleave
            // independently.
            StartCoroutine(SpawnRuinsWithDelay(fixedRuinMovementAnimations));
            
            // Triggers front ruins animation sequencially and with a delay
            ReferenceSingleton<CoroutineHandler>.Instance.Invoke(Random.Range(ruinsStartingSpawnDelayRange.minValue, ruinsStartingSpawnDelayRange.maxValue), () =>
            {
                SpawnAlternatingRuins(ruinFrontMovementAnimations);
            });
        }

        private IEnumerator SpawnRuinsWithDelay(RuinMovementAnimation[] ruinMovementAnimationsArray)
        {
            // The starting delay is rolled once here and shared by every tween from this call.
            // AutoKill is off so finished tweens can be restarted later.
            TweenParams tweenParams = new TweenParams().SetEase(Ease.Linear).SetSpeedBased(true).SetRelative(true).SetAutoKill(false).SetDelay(Random.Range(ruinsStartingSpawnDelayRange.minValue, ruinsStartingSpawnDelayRange.maxValue));
            
            RuinMovementAnimation[] ruinMovementAnimationsList = ruinMovementAnimationsArray.Duplicate();
            // Shuffles the result of Duplicate so the groups start in a random order each run.
            ruinMovementAnimationsList.Shuffle();
            for (int s = 0; s < ruinMovementAnimationsList.Length; s++)
            {
                RuinMovementAnimation ruinMovementAnimation = ruinMovementAnimationsList[s];
                
                for(int i = 0; i < ruinMovementAnimation.ruinsTransforms.Length; i++)
                {
                    float ruinSpeed = Random.Range(ruinMovementAnimation.ruinsRandomSpeedRange.minValue, ruinMovementAnimation.ruinsRandomSpeedRange.maxValue);
                    
                    Tweener tween = ruinMovementAnimation.ruinsTransforms[i].DOLocalMoveX(ruinsMovementAmount, ruinSpeed).SetAs(tweenParams);
                    // The tween is declared inside the loop, so each closure restarts its own
                    // ruin.
                    TweenCallback action = () => { RestartTweenWithDelay(tween); };
                    tween.OnComplete(() => { OnTweenComplete(action); });
                    
                    // Only multi-ruin groups pause between their members; every group still pauses
                    // before the next group.
                    if (ruinMovementAnimation.ruinsTransforms.Length > 1)
                    {
                        yield return new WaitForSeconds(Random.Range(ruinsSpawnDelayRange.minValue, ruinsSpawnDelayRange.maxValue));
                    }
                }
                
                yield return new WaitForSeconds(Random.Range(ruinsSpawnDelayRange.minValue, ruinsSpawnDelayRange.maxValue));
            }
        }

        private void RestartTweenWithDelay(Tween tween)
        {
            // Restarts a finished ruin after a random gap from the spawn delay range, giving an
            // endless loop with varying pauses.
            ReferenceSingleton<CoroutineHandler>.Instance.Invoke(Random.Range(ruinsSpawnDelayRange.minValue, ruinsSpawnDelayRange.maxValue), () =>
            {
                tween.Restart();
                tween.Play();
            });
        }

        private void OnTweenComplete(TweenCallback action)
        {
            action.Invoke();
        }

        private void SpawnAlternatingRuins(RuinMovementAnimation[] ruinMovementAnimationsArray)
        {
            TweenParams tweenParams = new TweenParams().SetEase(Ease.Linear).SetSpeedBased(true).SetRelative(true);
            
            // Reset before choosing a child, so every pass starts from the same spot.
            ruinFrontParent.position = ruinFrontParentOriginalPosition;
            ruinFrontParent.ToggleChildren(false);
            // The int overload excludes the upper bound, giving a child index from 0 to childCount
            // - 1. The same index picks the matching animation entry, so the array needs an entry
            // for each child.
            int random = Random.Range(0, ruinFrontParent.childCount);
            ruinFrontParent.GetChild(random).gameObject.SetActive(true);

            RuinMovementAnimation ruinMovementAnimation = ruinMovementAnimationsArray[random];
            float ruinSpeed = Random.Range(ruinMovementAnimation.ruinsRandomSpeedRange.minValue, ruinMovementAnimation.ruinsRandomSpeedRange.maxValue);
            // Unlike the back ruins, this tween does not disable auto-kill, and each pass builds a
            // new one.
            Tweener tween = ruinFrontParent.DOLocalMoveX(ruinsMovementAmount, ruinSpeed).SetAs(tweenParams);
            TweenCallback action = () => { RestartTweenWithDelayToggleRandomRuin(tween); };
            tween.OnComplete(() => { OnTweenComplete(action); });
        }

        private void RestartTweenWithDelayToggleRandomRuin(Tween tween)
        {
            // Schedules the next front-ruin pass after a random gap, which re-rolls which child is
            // shown.
            ReferenceSingleton<CoroutineHandler>.Instance.Invoke(Random.Range(ruinsSpawnDelayRange.minValue, ruinsSpawnDelayRange.maxValue), () =>
            {
                SpawnAlternatingRuins(ruinFrontMovementAnimations);
            });
        }
    }

    [Serializable]
    public class RuinMovementAnimation
    {
        public Transform[] ruinsTransforms;
        public RangedFloat ruinsRandomSpeedRange;
    }
}
