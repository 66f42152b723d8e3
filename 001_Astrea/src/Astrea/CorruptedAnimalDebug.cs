/*
 * Shows a corrupted animal's Spine skeleton in a UI portrait by swapping the graphic's skeleton
 * data asset and reinitializing it.
 */
using Spine.Unity;
using UnityEngine;

namespace Astrea
{
    public class CorruptedAnimalDebug : MonoBehaviour
    {
        [SerializeField] private SkeletonGraphic skeletonGraphic;

        public void Initialize(CorruptedAnimalData corruptedAnimalData)
        {
            skeletonGraphic.skeletonDataAsset = corruptedAnimalData.AnimationData.SkeletonDataAsset;
            skeletonGraphic.Initialize(true);
        }
    }
}
