/*
 * Makes the cutscene Spine skeleton match a character. It applies the optional custom skeleton
 * position and shadow scale from the character's misc data, swaps in its skeleton data, and loops
 * the idle animation on track 0.
 */
using GalreNia.Utilities;
using Spine.Unity;
using UnityEngine;

namespace Astrea
{
    public class PlayerSkeletonPrefabCutscene : MonoBehaviour
    {
        [SerializeField] private SkeletonAnimation skeletonAnimation;
        [SerializeField] private Transform shadowTransform;

        public void Initialize(Character character)
        {
            AnimationData animationData = character.AnimationData;

            if (character.EnableUnitsMiscData)
            {
                UnitsMiscData unitsMiscData = character.UnitsMiscData;

                if (unitsMiscData.EnableCustomSpinePosition)
                {
                    skeletonAnimation.transform.localPosition = unitsMiscData.CustomSpineGameObjectPosition;
                }

                if (unitsMiscData.EnableCustomShadowScaling)
                {
                    shadowTransform.localScale = unitsMiscData.CustomShadowScaling;
                }
            }

            // ClearState and Initialize(true) rebuild the skeleton from the newly assigned data
            // asset instead of keeping the previous one.
            skeletonAnimation.skeletonDataAsset = animationData.SkeletonDataAsset;
            skeletonAnimation.ClearState();
            skeletonAnimation.Initialize(true);

            skeletonAnimation.state.SetAnimation(0, animationData.GetAnimationByType(AnimationType.Idle), true);
        }
    }
}
