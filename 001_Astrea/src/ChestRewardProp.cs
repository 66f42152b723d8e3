/*
 * Drives the chest prop shown after a dice reward. It positions the chest and swaps in the chest's
 * Spine data, held still, then plays the open animation, a delayed sound and an optional callback
 * before returning itself to the pool. A golden chest waits longer, has no shadow and fades out
 * before it is pooled. The running coroutine is kept in a field so that a second start is refused
 * and OnEnteredMap can cut the animation short.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;
using Astrea;

public class ChestRewardProp : MonoBehaviour
{
    [Header("Animation")]
    [SerializeField] private float delayToPlayGoldChestOpenAnimation;
    [SerializeField] private SkeletonAnimation skeletonAnimation;
    [SerializeField] private MeshRenderer skeletonMeshRenderer;
    [SerializeField] private SkeletonDataAsset skeletonDataAsset;
    [SerializeField , SpineAnimation(dataField: "skeletonDataAsset")] private string animationName;
    
    [Header("Chest Positioning")]
    [SerializeField] private Transform normalChestsPositioning;
    [SerializeField] private Transform goldenChestPositioning;

    [Header("Shadow")]
    [SerializeField] private GameObject shadow;
    
    [Header("SFX")]
    [SerializeField] private float delayToPlayOpenChestSFX;
    [SerializeField] private FMODUnity.EventReference openChestAnimationSFX;
    [SerializeField] private float delayToPlayOpenGoldenChestSFX;
    [SerializeField] private FMODUnity.EventReference openGoldenChestAnimationSFX;

    /// <summary>
    /// Set through SetAfterAnimationAction and invoked once the open animation completes, before
    /// the prop is pooled.
    /// </summary>
    private Action afterAnimationAction;

    private MaterialPropertyBlock mpb;
    
    private Coroutine playChestRewardPropAnimationCoroutine;

    private void Awake()
    {
        mpb = new MaterialPropertyBlock();
    }

    public void SetAfterAnimationAction(Action afterAnimationAction)
    {
        this.afterAnimationAction = afterAnimationAction;
    }

    public void InitializeChest(SkeletonDataAsset chestSkeletonDataAsset, bool epicDie, bool corruptedChestBattle = false)
    {
        Debug.Log("---------INITIALIZE CHEST-----------");
        skeletonAnimation.transform.position = epicDie ? goldenChestPositioning.position : normalChestsPositioning.position;
        skeletonAnimation.skeletonDataAsset = chestSkeletonDataAsset;
        skeletonAnimation.ClearState();
        skeletonAnimation.Initialize(true);
        // Time scale 0 keeps the freshly initialized chest still until the coroutine sets it back
        // to 1.
        skeletonAnimation.AnimationState.TimeScale = 0f;
        shadow.gameObject.SetActive(!epicDie);
        
        // Resets to opaque white because the golden path fades alpha to zero before pooling, and a
        // reused prop would otherwise start invisible.
        skeletonMeshRenderer.SetRendererColor(mpb, Color.white);

        // Corrupted chest battles and the disabled-rewards setting skip the automatic play;
        // StartChestRewardCoroutine can still be called later.
        if (!corruptedChestBattle && !ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
        {
            StartChestRewardCoroutine(epicDie);
        }
    }

    public void StartChestRewardCoroutine(bool epicDie)
    {
        // A non-null handle means an animation is already running; it is cleared when the run
        // finishes or when OnEnteredMap stops it.
        if (playChestRewardPropAnimationCoroutine == null)
        {
            playChestRewardPropAnimationCoroutine = StartCoroutine(PlayChestRewardPropAnimation(epicDie));
        }
        else
        {
            Debug.Log("---------CHEST INITIALIZED TWICE IN A ROW-----------");
        }
    }

    private IEnumerator PlayChestRewardPropAnimation(bool epicDie)
    {
        // The sound is scheduled separately with its own delay, so the golden chest's extra wait
        // below does not hold it back.
        InvokeAlternatives.Invoke(this, epicDie ? delayToPlayOpenGoldenChestSFX : delayToPlayOpenChestSFX, () =>
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(epicDie ? openGoldenChestAnimationSFX : openChestAnimationSFX);
        });

        if (epicDie)
        {
            yield return new WaitForSeconds(delayToPlayGoldChestOpenAnimation);
        }

        skeletonAnimation.AnimationState.TimeScale = 1f;
        var entry = skeletonAnimation.state.SetAnimation(0, animationName, false);
        yield return new WaitForSpineAnimationComplete(entry);

        afterAnimationAction?.Invoke();

        if (epicDie)
        {
            StartCoroutine(skeletonMeshRenderer.FadeRendererColor(
                mpb,
                Color.white,
                new Color(1f, 1f, 1f, 0f),
                1f,
                () =>
                {
                    playChestRewardPropAnimationCoroutine = null;
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
                })
            );
        }
        else
        {
            playChestRewardPropAnimationCoroutine = null;
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
        }
    }

    public void OnEnteredMap()
    {
        // Stops a running animation so that it cannot pool the object again after this call has
        // stored it.
        if (playChestRewardPropAnimationCoroutine != null)
        {
            StopCoroutine(playChestRewardPropAnimationCoroutine);
            playChestRewardPropAnimationCoroutine = null;
        }
        ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
    }
}
