/*
 * Rolls a dice with physics and reports which face came up. SetupDiceToRoll readies the Rigidbody,
 * and RollDice then kicks the dice with a random rotation, torque and impulse. A settle check
 * waits for the dice to slow down, with a timeout and an out-of-bounds reset. It takes the face
 * with the lowest world z, plays the VFX, freezes the body and hands the index on to DiceInstance
 * and DiceRollingHandler.
 */
using UnityEngine;
using GalreNia;
using GalreNia.References;
using System.Collections;
using FMODUnity;

namespace Astrea
{
    public class DiceRolling : MonoBehaviour
    {
        #region Rolling Dice Variables

        [Header("Rolling Dice")]

        [SerializeField]
        private float force;
        [SerializeField]
        private Vector3 dirMinTorque;
        [SerializeField]
        private Vector3 dirMaxTorque;
        [SerializeField]
        private float zForceMultiplier;
        [SerializeField]
        private float stopingDiceRollingRange;

        [SerializeField]
        private float diceNotReachingStoppingDiceRollingRangeFallbackDuration;

        #endregion Rolling Dice Variables

        #region Trail Roll VFX Variables

        [Header("Trail")]

        [SerializeField]
        private GameObject diceRolledVFXPrefab;

        #endregion Trail Roll VFX Variables

        #region Variables

        #region Components Variables

        [Header("Components")]

        [SerializeField]
        private DiceFaceInstance3D[] diceFaceInstances;
        [SerializeField]
        private Rigidbody rb;
        [SerializeField]
        private MeshCollider meshCollider;

        [SerializeField]
        private DiceInstance diceInstance;
        [SerializeField]
        private DiceVisuals diceVisuals;

        #endregion Components Variables

        #region SFX

        [Header("SFX")]

        [SerializeField]
        private EventReference uiDiceRollShine;

        [SerializeField]
        private EventReference uiDiceRollSingle;

        private Coroutine diceRollingSFXDelayCoroutine;

        #endregion SFX

        private Dice dice => diceInstance.Dice;

        private float diceNotReachingStoppingDiceRollingRangeFallbackTimer;

        #endregion Variables

        /// <summary>
        /// Gravity stays off so the dice holds still until RollDice, and continuous dynamic
        /// detection handles the fast motion of the roll.
        /// </summary>
        public void SetupDiceToRoll()
        {
            meshCollider.sharedMesh = dice.DiceTier.DiceMesh;

            rb.useGravity = false;
            rb.isKinematic = false;
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

            //Fixes bug where dice rolls and takes dice face with the highest Z axis when dice has not moved yet
            meshCollider.enabled = false;
        }

        /// <summary>
        /// The settle check starts before any force is applied; its first 0.5 s wait lets the
        /// impulse build speed before the stop test runs. Each torque axis is drawn between the
        /// matching min and max components.
        /// </summary>
        public void RollDice(bool stastOfTurnHandDiceRolling)
        {
            diceInstance.SetDiceState(DiceState.Rolling);

            diceVisuals.OnRollDice();

            ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(CheckIfStopedRolling(stastOfTurnHandDiceRolling));

            rb.transform.eulerAngles = new Vector3(RandomUtilities.RandomInt(-360, 360), RandomUtilities.RandomInt(-360, 360), RandomUtilities.RandomInt(-360, 360));

            rb.useGravity = true;

            meshCollider.enabled = true;

            float randomX = RandomUtilities.RandomFloatWithSeed(dirMinTorque.x, dirMaxTorque.x);
            float randomY = RandomUtilities.RandomFloatWithSeed(dirMinTorque.y, dirMaxTorque.y);
            float randomZ = RandomUtilities.RandomFloatWithSeed(dirMinTorque.z, dirMaxTorque.z);

            rb.AddTorque(randomX, randomY, randomZ);
            rb.AddForce(GetPointOnCirclePerimeter(transform.position, 100, RandomUtilities.RandomInt(0, 360)) * force, ForceMode.Impulse);
        }

        /// <summary>
        /// Returns a point, not a unit direction. x and y lie on the circle around center, and z is
        /// always zForceMultiplier. For example, angle 90 gives (center.x + radius, center.y,
        /// zForceMultiplier).
        /// </summary>
        private Vector3 GetPointOnCirclePerimeter(Vector3 center, float radius, int angle)
        {
            Vector3 pos;
            pos.x = center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
            pos.y = center.y + radius * Mathf.Cos(angle * Mathf.Deg2Rad);
            pos.z = zForceMultiplier;

            return pos;
        }

        private IEnumerator CheckIfStopedRolling(bool stastOfTurnHandDiceRolling)
        {
            diceNotReachingStoppingDiceRollingRangeFallbackTimer = 0f;

            yield return new WaitForSeconds(0.5f);

            // Only linear speed is tested, so a dice spinning in place below
            // stopingDiceRollingRange counts as stopped.
            while (rb.velocity.magnitude > stopingDiceRollingRange)
            {
                diceNotReachingStoppingDiceRollingRangeFallbackTimer += Time.deltaTime;
                bool stopBecauseFallbackFunctionGotCalled = false;

                // Once the timer reaches the fallback duration, the body is stopped outright and
                // the loop ends after the bounds check. With a 3 s duration, the dice rests about
                // 3.5 s after the roll.
                if (diceNotReachingStoppingDiceRollingRangeFallbackTimer >= diceNotReachingStoppingDiceRollingRangeFallbackDuration)
                {
                    rb.velocity = Vector3.zero;
                    rb.angularVelocity = Vector3.zero;

                    stopBecauseFallbackFunctionGotCalled = true;
                }

                // A dice outside x ±11.5, y ±7.5 or z from -6 to 2 is put back at (0, 0, -2).
                if (transform.position.z >= 2 || transform.position.z <= -6 || transform.position.x >= 11.5f || transform.position.x <= -11.5f || transform.position.y >= 7.5f || transform.position.y <= -7.5f)
                {
                    transform.position = Vector3.back * 2;
                }

                if (stopBecauseFallbackFunctionGotCalled)
                {
                    break;
                }

                yield return InvokeAlternatives.WaitOneFrame();
            }

            // The face is read before the body is frozen, and 0.2 s before it is reported.
            int rolledDiceFaceIndex = GetRolledDiceFaceIndex();

            StopedRollingVFX(rolledDiceFaceIndex);

            StopedRollingSetRB();

            yield return new WaitForSeconds(0.2f);

            StopedRolling(rolledDiceFaceIndex, stastOfTurnHandDiceRolling);
        }

        /// <summary>
        /// Starting from 1000, the face with the smallest z wins, and index 0 is returned if no
        /// face is below 1000.
        /// </summary>
        private int GetRolledDiceFaceIndex()
        {
            int rolledDiceFaceIndex = 0;
            float zValueOfRolledDiceFaceInstance = 1000;

            for (int i = 0; i < diceFaceInstances.Length; i++)
            {
                if (diceFaceInstances[i].transform.position.z < zValueOfRolledDiceFaceInstance)
                {
                    zValueOfRolledDiceFaceInstance = diceFaceInstances[i].transform.position.z;
                    rolledDiceFaceIndex = i;
                }
            }

            return rolledDiceFaceIndex;
        }

        #region Stopped Rolling Functions

        /// <summary>
        /// The VFX spawns at the face with the largest z. It takes the rolled face's colour
        /// reference when that is enabled, and its action colour otherwise.
        /// </summary>
        private void StopedRollingVFX(int rolledDiceFaceIndex)
        {
            float zValue = -1000;
            Vector3 position = Vector3.zero;
            for (int i = 0; i < diceFaceInstances.Length; i++)
            {
                if (diceFaceInstances[i].transform.position.z > zValue)
                {
                    zValue = diceFaceInstances[i].transform.position.z;
                    position = diceFaceInstances[i].transform.position;
                }
            }

            GameObject trailGO = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceRolledVFXPrefab.name, 1);
            trailGO.transform.position = position;

            var main = trailGO.GetComponent<ParticleSystem>().main;

            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiDiceRollShine);

            BaseBattleActionData data = dice.GetDiceFaces(false)[rolledDiceFaceIndex].BattleAction.BaseBattleActionData;

            if (data.EnableColorReference)
            {
                main.startColor = data.colorReference.Value;
            }
            else
            {
                main.startColor = data.ActionColor;
            }
        }

        /// <summary>
        /// Kinematic stops physics from moving the dice, so later animations can set its transform.
        /// </summary>
        private void StopedRollingSetRB()
        {
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
            rb.isKinematic = true;
        }

        private void StopedRolling(int rolledDiceFaceIndex, bool stastOfTurnHandDiceRolling)
        {
            diceVisuals.StoreDiceTrailParticles();

            diceInstance.UpdateRolledActionFace(rolledDiceFaceIndex);

            ReferenceSingleton<DiceRollingHandler>.Instance.OnRollingDiceEnded(stastOfTurnHandDiceRolling);
        }

        #endregion Stopped Rolling Functions

        #region Collision SFX

        /// <summary>
        /// Plays at most one roll sound per 0.2 s, however many contacts occur.
        /// </summary>
        private void OnCollisionEnter(Collision other)
        {
            if (diceRollingSFXDelayCoroutine == null)
            {
                diceRollingSFXDelayCoroutine = StartCoroutine(SFXDelay());
            }
        }

        private IEnumerator SFXDelay()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(uiDiceRollSingle);

            yield return new WaitForSeconds(0.2f);

            diceRollingSFXDelayCoroutine = null;
        }

        #endregion Collision SFX
    }
}
