/*
 * Makes a particle effect track a dice each frame, turning the dice's position into one scaled for
 * a different projection, and returns itself to the pool once the dice is discarding or inactive.
 */
using UnityEngine;

namespace Astrea
{
    public class ParticleFollower : MonoBehaviour
    {
        /// <summary>
        /// Multiplier applied to the dice's position after ZeroZ.
        /// </summary>
        private const float orthoToPerspectiveAdjustment = 1.06f;
        private const float orthoToPerspectiveDiceRotatedYAdjustment = 0.15f;
        private const float orthoToPerspectiveDiceRotatedYAdjustmentSentinelEnemy = 0.06f;
        private const float orthoToPerspectiveZAdjustment = 0.024f;

        private DiceInstance diceInstance;
        private bool stopFollowing;
        private float yAdjustment;

        /// <summary>
        /// Resetting stopFollowing lets a pooled instance follow again when reused; dice owned by
        /// the player get a 0.15 vertical offset and all other owners 0.06.
        /// </summary>
        public void Initialize(DiceInstance diceInstance)
        {
            this.diceInstance = diceInstance;
            stopFollowing = false;

            yAdjustment = (DiceUtils.DiceOwner)diceInstance.DiceOwnerEnum == DiceUtils.DiceOwner.Player ?
                orthoToPerspectiveDiceRotatedYAdjustment : orthoToPerspectiveDiceRotatedYAdjustmentSentinelEnemy;
        }

        private void Update()
        {
            if (!stopFollowing)
            {
                Vector3 diceGlideToPoint = diceInstance.transform.position;
                Vector3 diceGlideToPointNoZ = diceGlideToPoint.ZeroZ();
                Vector3 diceGlideToPointAdjusted = diceGlideToPointNoZ * orthoToPerspectiveAdjustment;
                // Depth scales the result: a dice at z = -5 gives scaleZ = 5 × 0.024 = 0.12, so
                // the adjusted position plus offset is multiplied by 1.12.
                float scaleZ = Mathf.Abs(diceGlideToPoint.z) * orthoToPerspectiveZAdjustment;
                transform.position = (diceGlideToPointAdjusted + Vector3.up * yAdjustment) * (scaleZ + 1);
            }
            else
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(this.gameObject);
            }

            // This check runs after positioning, so the follower moves one last time on the frame
            // it notices the dice leaving, and is stored on the next Update.
            if (diceInstance.Discarding || !diceInstance.gameObject.activeInHierarchy)
            {
                stopFollowing = true;
            }
        }
    }
}
