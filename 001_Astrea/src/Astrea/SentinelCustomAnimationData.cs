/*
 * Picks the Sentinel's starting idle from the owning companion's ID.
 */
namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "SentinelCustomAnimationData", menuName = "Data/Animation/SentinelCustomAnimationData")]
    public class SentinelCustomAnimationData : CustomAnimationData
    {
        /// <summary>
        /// The owner must have a CompanionInitializer. The ID MultiphaseGearTwo yields Idle2, and
        /// any other ID yields Idle.
        /// </summary>
        public override AnimationType GetCustomStartingAnimationType(GameObject gameObject)
        {
            if (gameObject.GetComponent<CompanionInitializer>().CompanionData.CompanionID == "MultiphaseGearTwo")
            {
                return AnimationType.Idle2;
            }

            return AnimationType.Idle;
        }
    }
}
