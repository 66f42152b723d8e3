/*
 * Drives the ring of star orbs in a battle. It lays the orbs out on an ellipse around a center,
 * rotates them one step at a time so that the active orb sits in slot 0, and fires the abilities
 * of the active orb, of every orb or of a random orb. The active index lives in a shared
 * IntReference, so each step changes that index first, and MoveOrbsAnimation then derives every
 * orb's target slot, scale and depth from it. Movement and activation run as coroutines that call
 * the orbs' exit, enter and activate hooks with waits in between, and they stop early once no
 * corrupted animal is active. An evil constellation skips the player counters, sounds and omens
 * and uses a different split of front and back slots.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class OrionAstrarium : MonoBehaviour
    {
        [Header("Orbs Settings")]
        [SerializeField] private bool startBattleRandomPosition;

        [Header("Star Abilities")]
        [SerializeField] private List<StarAbility> starAbilities;

        [Header("Moving Orbs Animation")]        
        [SerializeField] private float starAbilityMovementDuration;
        [SerializeField] private AnimationCurve starAbilityMovementCurve;
        [SerializeField] private float starAbilityOnBackScale;
        [SerializeField] private float starAbilityOnBackDepth;
        [SerializeField] private float starAbilityOnFrontScale;
        [SerializeField] private float starAbilityOnFrontDepth;
        
        [Header("Moving Orbs Positioning")] 
        [SerializeField] private int[] startAbilityAngles;        
        [SerializeField] private Transform centerTransform;
        [SerializeField] private float radiusX;
        [SerializeField] private float radiusY;

        [Header("Components")]
        [SerializeField] private StarAbilityInstance[] starAbilityInstances;
        
        [Header("Assets")]
        [SerializeField] private StarAbilityReference starAbilityReference;
        [SerializeField] private MapHandler mapHandler;
        
        [Header("Evil Constellation")]        
        [SerializeField] private bool evilConstellation;
        
        [Header("Enemies")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        
        [Header("Orion Runic Circle")] 
        [SerializeField] private GameObject orionRunicCirclePrefab;

        [Header("SFX")]
        [SerializeField] private FMODUnity.EventReference moveOrbsSFX;
        [SerializeField] private FMODUnity.EventReference activateOrbSFX;
        
        [Header("Joystick")]
        [SerializeField] private OrionUnitDetailJoystickInput orionUnitDetailJoystickInput;
        
        [Header("Achievement")]
        [SerializeField] [NaughtyAttributes.HideIf("evilConstellation")] private AchievementData theworldgoesroundAchievementData;
        
        [SerializeField] private GalreNia.Variables.IntReference activeStarIndexIntReference;
        private int activeStarIndex => activeStarIndexIntReference.Value;
        
        private StarAbilityInstance activeStarAbilityInstance => starAbilityInstances[activeStarIndex];
        
        private Vector3[] starAbilityPositions;
        /// <summary>
        /// Set by OnActivateLastStarActivationWithDelay and read by ActivateStarAbilityDelay; it
        /// stays set until an activation run reaches its last index.
        /// </summary>
        private bool lastStarActivationWithDelay;

        public void OnActivateLastStarActivationWithDelay() => lastStarActivationWithDelay = true;
               
        private void Start()
        {
            Instantiate(orionRunicCirclePrefab);
            
            starAbilityPositions = new Vector3[starAbilityInstances.Length];
            for (int i = 0; i < starAbilityPositions.Length; i++)
            {
                starAbilityPositions[i] = starAbilityInstances[i].transform.position;
                // In the player ring, slots 1 and 2 are back slots; in an evil constellation,
                // every slot from 2 up is a back slot. ScaleOrb applies the same rule while the
                // orbs move.
                if ((evilConstellation && i >= 2) || (!evilConstellation && (i == 1 || i == 2)))
                {
                    starAbilityInstances[i].SetDefaultScale(starAbilityOnBackScale);
                }
                else
                {
                    starAbilityInstances[i].SetDefaultScale(starAbilityOnFrontScale);
                }
                // The stored angle must match the placed position, because MoveOrbToPosition
                // tweens from the stored angle.
                starAbilityInstances[i].SetCurrentAngle(startAbilityAngles[i]);
                starAbilityInstances[i].transform.localPosition = GetPointOnCirclePerimeter(startAbilityAngles[i], starAbilityInstances[i].transform.localPosition.z);
            }

            // Each orb takes the ability at the same index, so starAbilities needs at least as
            // many entries as starAbilityInstances.
            for (int i = 0; i < starAbilityInstances.Length; i++)
            {
                starAbilityInstances[i].Initialize(starAbilities[i]);
            }
            
            StartCoroutine(InitializeOrionOrbsCoroutineBattleSceneInitialize());
        }

        /// <summary>
        /// Restores the layout when the active index is already nonzero as the scene loads, without
        /// changing the index or running any star hooks. With four orbs and saved index 2: 4 + 2 =
        /// 6, which is above 4, so 6 - 4 = 2 passes; index 1 gives 1 pass and index 3 gives 3.
        /// Every pass aims the orbs at the slots for the same saved index with almost no wait, and
        /// the reference asset is then pointed at the active orb's ability.
        /// </summary>
        private IEnumerator InitializeOrionOrbsCoroutineBattleSceneInitialize()
        {
            if (activeStarIndexIntReference.Value != 0)
            {
                int movementsNeededToStartingPosition = starAbilityInstances.Length + activeStarIndexIntReference.Value;
                if (movementsNeededToStartingPosition > 4)
                {
                    movementsNeededToStartingPosition -= starAbilityInstances.Length;
                }
                for (int i = 0; i < movementsNeededToStartingPosition; i++)
                {
                    MoveOrbsAnimation(true);
                    yield return new WaitForSeconds(0.001f);
                }
            }
            starAbilityReference.SetValue(activeStarAbilityInstance.StarAbility);

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                orionUnitDetailJoystickInput.InitializeZoomableInstance(starAbilityInstances);
            }
        }

        [NaughtyAttributes.Button]
        private void MoveOrbsOneTime()
        {
            StartCoroutine(MoveOrbsCoroutine(1));
        }
        
        public void OnInitializeOrionOrbs()
        {
            StartCoroutine(InitializeOrionOrbsCoroutineStartOfBattle());
        }

        /// <summary>
        /// Rotates the ring at battle start so that the active index ends on the starting orb: 0,
        /// or a seeded random orb when startBattleRandomPosition is set. The reference is set to
        /// the target orb's ability before any rotation. Steps are always clockwise: with four
        /// orbs, active 1 and target 3 give 4 - 1 + 3 = 6, reduced to 2, stepping 1 to 2 to 3;
        /// active 3 and target 1 give 2 steps, 3 to 0 to 1. Unlike MoveOrbsCoroutine, it runs no
        /// star hooks and counts no moves.
        /// </summary>
        private IEnumerator InitializeOrionOrbsCoroutineStartOfBattle()
        {
            int randomStartingPosition = 0;
            if (startBattleRandomPosition)
            {
                // Seeding Unity's random state before the draw means the same seed picks the same
                // starting orb.
                RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());
                randomStartingPosition = RandomUtilities.RandomIntWithSeed(starAbilityInstances.Length);
            }
            starAbilityReference.SetValue(starAbilityInstances[randomStartingPosition].StarAbility);
            
            if (activeStarIndex != randomStartingPosition)
            {
                int movementsNeededToStartingPosition = starAbilityInstances.Length - activeStarIndex + randomStartingPosition;
                if (movementsNeededToStartingPosition > 4)
                {
                    movementsNeededToStartingPosition -= starAbilityInstances.Length;
                }
            
                for (int i = 0; i < movementsNeededToStartingPosition; i++)
                {
                    activeStarIndexIntReference.ChangeAmount(1);
                    if (activeStarIndex == starAbilityInstances.Length)
                    {
                        activeStarIndexIntReference.SetValue(0);
                    }
                    else if (activeStarIndex == -1)
                    {
                        activeStarIndexIntReference.SetValue(starAbilityInstances.Length - 1);
                    }
                    MoveOrbsAnimation(true);
                    yield return new WaitForSeconds(starAbilityMovementDuration);
                }
            }
            Debug.Log("InitializeOrionOrbs - activeStarIndex: " + activeStarIndex);
            Debug.Log("InitializeOrionOrbs - activeStarAbilityInstance: " + activeStarAbilityInstance.StarAbility);
        }

        /// <summary>
        /// Rotates the ring by movementAmount steps; the sign picks the direction (positive is
        /// clockwise) and zero does nothing. Each step runs the leaving orb's exit hook, moves the
        /// index with wrap-around, animates, updates the reference and waits one movement duration.
        /// It then runs the new active orb's enter hook and waits another 0.5 seconds. The loop
        /// stops at any enemy check once no corrupted animal is active, so later steps and hooks
        /// are skipped.
        /// </summary>
        public IEnumerator MoveOrbsCoroutine(int movementAmount)
        {
            bool movingClockwise = movementAmount > 0;
            movementAmount = Mathf.Abs(movementAmount);
            for (int i = 0; i < movementAmount; i++)
            {
                if (!evilConstellation) //Player
                {
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.OrbsMovedAmount++;
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.OrbsMovedWholeBattleAmount++;                    
                    // Whole-battle moves are counted before this check, so the achievement unlocks
                    // on the step where that count reaches the achievement's amount.
                    if(!theworldgoesroundAchievementData.IsUnlocked()) 
                    {
                        if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.OrbsMovedWholeBattleAmount >= theworldgoesroundAchievementData.AchievementVariableAmount)
                        {
                            theworldgoesroundAchievementData.Unlock();
                        }
                    }
                }
                else if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    // An evil ring checks for active enemies before moving; the player ring moves
                    // even if none remain and checks only after the wait.
                    break;
                }
                activeStarAbilityInstance.OnExitingStar();

                int value = movingClockwise ? 1 : -1;
                activeStarIndexIntReference.ChangeAmount(value);
                
                // Wraps the index so it stays within 0 to Length - 1: with four orbs, 3 + 1
                // becomes 0 and 0 - 1 becomes 3.
                if (activeStarIndex == starAbilityInstances.Length)
                {
                    activeStarIndexIntReference.SetValue(0);
                }
                else if (activeStarIndex == -1)
                {
                    activeStarIndexIntReference.SetValue(starAbilityInstances.Length - 1);
                }
                
                MoveOrbsAnimation(movingClockwise);
                
                if (!evilConstellation) //Player
                {
                    // The shooting star omen fires before the reference points to the new active
                    // ability, and the heart fragment omen fires after it.
                    ReferenceSingleton<OrionOmensHandler>.Instance.OnActivateShootingStarOmen();
                    starAbilityReference.SetValue(activeStarAbilityInstance.StarAbility);
                    ReferenceSingleton<OrionOmensHandler>.Instance.ActivateHeartFragmentMovingOmen();
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(moveOrbsSFX);
                }
                else
                {
                    starAbilityReference.SetValue(activeStarAbilityInstance.StarAbility);
                }                
                
                yield return new WaitForSeconds(starAbilityMovementDuration);

                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
                // The enter hook runs only after the full movement wait, on the orb that now sits
                // in slot 0.
                activeStarAbilityInstance.OnEnteringStar();
                
                yield return new WaitForSeconds(0.5f);
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
            }
            

        }

        /// <summary>
        /// Each round is one clockwise step followed by one counter-clockwise step, so a completed
        /// round leaves the same orb active; two enemy checks let it stop between the halves.
        /// </summary>
        public IEnumerator MoveOrbsBackAndForthCoroutine(int movementAmount)
        {
            for (int i = 0; i < movementAmount; i++)
            {
                yield return StartCoroutine(MoveOrbsCoroutine(1));
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
                yield return StartCoroutine(MoveOrbsCoroutine(-1));
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Each orb's target slot is its index minus the active index, plus Length when negative,
        /// so the active orb always goes to slot 0. With four orbs and active 1: orb 0 goes to slot
        /// 3, orb 1 to slot 0, orb 2 to slot 1 and orb 3 to slot 2.
        /// </summary>
        private void MoveOrbsAnimation(bool movingClockwise)
        {
            for (int i = 0; i < starAbilityInstances.Length; i++)
            {
                int newIndex = i - activeStarIndex;
                if (newIndex <= -1) newIndex += starAbilityInstances.Length;
                
                MoveOrbToPosition(i, newIndex, movingClockwise);
                ScaleOrb(i, newIndex);
                if (evilConstellation)
                {
                    SetDepthEvilConstellation(i, newIndex, movingClockwise);
                }
                else
                {
                    SetDepth(i, newIndex, movingClockwise);
                }
            }
        }

        private void MoveOrbToPosition(int i, int newIndex, bool movingClockwise)
        {
            // Read before SetCurrentAngle below, because the tween captures this start angle while
            // the stored angle is updated at once.
            float currentAngle = starAbilityInstances[i].CurrentAngle;
            if (movingClockwise && currentAngle == 135) //TO CORRECT TRANSITION STAR 0 GOING TO STAR 3, SINCE IT WOULD GO THROUHGH THE CENTER
            {
                currentAngle = -225;
            }
            else if (!movingClockwise && currentAngle == -135) //TO CORRECT TRANSITION STAR 3 GOING TO STAR 0, SINCE IT WOULD GO THROUHGH THE CENTER
            {
                currentAngle = 225;
            }
            // Slot angles come from startAbilityAngles, so that array needs an entry for every
            // slot index.
            int newAngle = startAbilityAngles[newIndex];
        
            Transform starAbilityTransform = starAbilityInstances[i].transform;
            // The curve value v drives the angle rather than the position, so the orb follows the
            // ellipse instead of a straight line; z is read from the transform on each frame.
            StartCoroutine(CoroutineUtility.CurveRoutine(starAbilityMovementDuration, starAbilityMovementCurve, (t, v) =>
            {
                starAbilityTransform.localPosition = GetPointOnCirclePerimeter(Mathf.Lerp(currentAngle, newAngle, v), starAbilityTransform.localPosition.z);
            }));

            // The angle is stored immediately, not when the tween ends, so a call made during the
            // tween starts from the target angle.
            starAbilityInstances[i].SetCurrentAngle(newAngle);
        }

        /// <summary>
        /// The angle is in degrees with 0 at the top: sin drives x and cos drives y. For example, 0
        /// gives (center.x, center.y + radiusY) and 90 gives (center.x + radiusX, center.y), so
        /// growing angles move clockwise.
        /// </summary>
        private Vector3 GetPointOnCirclePerimeter(float angle, float posZ)
        {
            Vector3 point = new Vector3();
            point.x = centerTransform.localPosition.x + radiusX * Mathf.Sin(angle * Mathf.Deg2Rad);
            point.y = centerTransform.localPosition.y + radiusY * Mathf.Cos(angle * Mathf.Deg2Rad);
            point.z = posZ;
            
            return point;
        }

        private void ScaleOrb(int i, int newIndex)
        {
            float scaleValue;
            if ((evilConstellation && newIndex >= 2) || (!evilConstellation && (newIndex == 1 || newIndex == 2)))
            {
                scaleValue = starAbilityOnBackScale;
            }
            else
            {
                scaleValue = starAbilityOnFrontScale;
            }

            starAbilityInstances[i].SetDefaultScale(scaleValue);
            // The default scale is recorded either way, but the tween starts only when the current
            // scale differs from it.
            if(starAbilityInstances[i].transform.localScale != Vector3.one * scaleValue)
            {
                starAbilityInstances[i].transform.DOScale(Vector3.one * scaleValue, starAbilityMovementDuration);
            }
        }
        
        /// <summary>
        /// Player-ring depth: slots 0 and 3 take front depth at once. Clockwise, each orb's slot
        /// drops by one, so the orb reaching slot 2 comes from front slot 3 and switches to back
        /// depth only after the delay, while the orb reaching slot 1 comes from slot 2 and is set
        /// to back depth at once. Counter-clockwise this is mirrored, with the orb coming from slot
        /// 0 into slot 1 delayed.
        /// </summary>
        private void SetDepth(int i, int newIndex, bool movingClockwise)
        {
            if (newIndex == 0 || newIndex == 3)
            {
                starAbilityInstances[i].transform.SetLocalZ(starAbilityOnFrontDepth);
            }
            else if (newIndex == 1)
            {
                if (movingClockwise)
                {
                    starAbilityInstances[i].transform.SetLocalZ(starAbilityOnBackDepth);
                }
                else
                {
                    SetDepthZeroWithDelay(i);
                }
            }
            else if (newIndex == 2)
            {
                if (movingClockwise)
                {
                    SetDepthZeroWithDelay(i);
                }
                else
                {
                    starAbilityInstances[i].transform.SetLocalZ(starAbilityOnBackDepth);
                }
            }
        }
        
        /// <summary>
        /// Evil ring: slots 0 and 1 are front and slots 2 and 3 are back. As in SetDepth, the orb
        /// that arrives in a back slot from a front slot (slot 3 clockwise, slot 2
        /// counter-clockwise) switches to back depth only after the delay.
        /// </summary>
        private void SetDepthEvilConstellation(int i, int newIndex, bool movingClockwise)
        {
            if (newIndex == 0 || newIndex == 1)
            {
                starAbilityInstances[i].transform.SetLocalZ(starAbilityOnFrontDepth);
            }
            else if (newIndex == 2)
            {
                if (movingClockwise)
                {
                    starAbilityInstances[i].transform.SetLocalZ(starAbilityOnBackDepth);
                }
                else
                {
                    SetDepthZeroWithDelay(i);
                }
            }
            else if (newIndex == 3)
            {
                if (movingClockwise)
                {
                    SetDepthZeroWithDelay(i);
                }
                else
                {
                    starAbilityInstances[i].transform.SetLocalZ(starAbilityOnBackDepth);
                }
            }
        }

        /// <summary>
        /// Sets back depth after two thirds of the movement duration; for example, a 0.6 s movement
        /// switches at 0.4 s.
        /// </summary>
        private void SetDepthZeroWithDelay(int i)
        {
            InvokeAlternatives.Invoke(this, starAbilityMovementDuration * 2 / 3, delegate
            {
                starAbilityInstances[i].transform.SetLocalZ(starAbilityOnBackDepth);
            });
            
        }

        public void OnEndPlayerTurn()
        {
            activeStarAbilityInstance.OnEndTurnStarAbility();
        }

        public void OnStartPlayerTurn()
        {
            activeStarAbilityInstance.OnStartTurnStarAbility();
        }

        /// <summary>
        /// Fires activationAmount times, using the active orb or, when starAbilityToCast is passed,
        /// that asset directly; the direct path calls the asset's hook and skips the orb's blink.
        /// Each activation waits as set by ActivateStarAbilityDelay, and the loop stops once no
        /// corrupted animal is active.
        /// </summary>
        public IEnumerator ActivateStarAbility(int activationAmount, StarAbility starAbilityToCast = null)
        {
            for (int i = 0; i < activationAmount; i++)
            {
                if(starAbilityToCast != null)
                {
                    starAbilityToCast.OnActivateStarAbility();
                }
                else
                {
                    activeStarAbilityInstance.OnActivateStarAbility();
                }
                if (!evilConstellation) //Player
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(activateOrbSFX);
                }
                
                yield return StartCoroutine(ActivateStarAbilityDelay(i, activationAmount));
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// This is the wait after activation i of activationAmount. With the delay flag, it waits
        /// 0.5 s after every activation and clears the flag after the last. Otherwise it waits 0.5
        /// s between activations and 0.25 s after the last, so three activations wait 0.5, 0.5 and
        /// 0.25.
        /// </summary>
        private IEnumerator ActivateStarAbilityDelay(int i, int activationAmount)
        {
            if (lastStarActivationWithDelay)
            {
                yield return new WaitForSeconds(0.5f);
                if (i == activationAmount - 1)
                {
                    lastStarActivationWithDelay = false;
                }
                    
            }
            else if (i < activationAmount - 1)
            {
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(0.25f);
            }
        }
        
        /// <summary>
        /// Each round activates every orb in array order, with one sound and one delay for the
        /// whole round.
        /// </summary>
        public IEnumerator ActivateAllStarsAbilitiesCoroutine(int activationAmount)
        {
            for (int i = 0; i < activationAmount; i++)
            {
                for (var j = 0; j < starAbilityInstances.Length; j++)
                {
                    starAbilityInstances[j].OnActivateStarAbility();
                }

                if (!evilConstellation) //Player
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(activateOrbSFX);
                }
                
                yield return StartCoroutine(ActivateStarAbilityDelay(i, activationAmount));
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
            }
        }
        
        public IEnumerator ActivateRandomStarAbilityCoroutine(int activationAmount)
        {
            for (int i = 0; i < activationAmount; i++)
            {
                // The orb is picked independently each round, so the same orb can fire more than
                // once.
                starAbilityInstances.PickRandom().OnActivateStarAbility();
                
                if (!evilConstellation) //Player
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(activateOrbSFX);
                }
                
                yield return StartCoroutine(ActivateStarAbilityDelay(i, activationAmount));
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// Destroys the parent object and with it the whole hierarchy under it, including this
        /// object.
        /// </summary>
        public void OnCorruptedOrionPurified()
        {
            Destroy(transform.parent.gameObject);
        }     
    }
}
