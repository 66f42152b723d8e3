/*
 * Plays the telescope reward animation. InitializeTelescope swaps in the Spine data, held still,
 * and takes particles from the pool. Unless rewards animation is disabled, it then starts a
 * coroutine that waits, plays the sound and runs the animation once. Pressing shuffle replays the
 * animation, and going to the map returns the particles to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Astrea;

public class TelescopeRewardProp : MonoBehaviour
{
    [Header("Animation")]
    [SerializeField] private float delayToPlayTelescopeAnimation;
    [SerializeField] private SkeletonAnimation skeletonAnimation;
    [SerializeField, SpineAnimation(dataField: "skeletonDataAsset")] private string animationName;
    
    [SerializeField] private RewardsProp rewardsProp;
    
    private GameObject telescopeParticles;
    private FMODUnity.EventReference telescopeAnimationSFX;
    
    public void InitializeTelescope(SkeletonDataAsset telescopeSkeletonDataAsset, GameObject telescopeParticlesPrefab, 
        FMODUnity.EventReference telescopeAnimationSFX)
    {
        this.telescopeAnimationSFX = telescopeAnimationSFX;

        skeletonAnimation.skeletonDataAsset = telescopeSkeletonDataAsset;
        skeletonAnimation.ClearState();
        skeletonAnimation.Initialize(true);

        // Held at time scale 0 until the coroutine sets it back to 1 after its delay.
        skeletonAnimation.AnimationState.TimeScale = 0;

        telescopeParticles = ReferenceSingleton<PoolHandler>.Instance.GetObject(telescopeParticlesPrefab.name, skeletonAnimation.transform);

        if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
        {
            StartCoroutine(PlayTelescopeRewardAnimation());
        }
    }

    private IEnumerator PlayTelescopeRewardAnimation()
    {
        yield return new WaitForSeconds(delayToPlayTelescopeAnimation);
        
        ReferenceSingleton<SFXHandler>.Instance.PlaySFX(telescopeAnimationSFX);
        
        skeletonAnimation.AnimationState.TimeScale = 1f;
        var entry = skeletonAnimation.state.SetAnimation(0, animationName, false);
        yield return new WaitForSpineAnimationComplete(entry);
    }

    public void OnShuffleRewardButtonPressed()
    {
        // Freezes the current pose before replaying, so the animation starts over after the delay.
        skeletonAnimation.AnimationState.TimeScale = 0f;
        
        StartCoroutine(PlayTelescopeRewardAnimation());
    }

    public void OnGoToMap()
    {
        if (telescopeParticles != null)
        {
            // Uses the same 0.25 second delay that the RewardsProp base uses for pooling.
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(telescopeParticles, rewardsProp.DelayToStoreObject);
        }
    }

}
