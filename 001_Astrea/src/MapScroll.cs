using System;
using Astrea;
using DG.Tweening;
using FMODUnity;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

internal class MapScroll : MonoBehaviour
{
    /// <summary>
    /// Targets closer than this, in scroll-space units, are treated as already in view and skip the
    /// tween.
    /// </summary>
    private const float MINIMUM_DISTANCE = 50f;

    [Header("Components")]
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform contentPanel;
    [SerializeField]
    private RectTransform topLimit;
    [SerializeField]
    private RectTransform bottomLimit;
    [SerializeField]
    private GameObject inputBlocker;
    [SerializeField]
    private MapHandler mapHandler;

    [Header("Chapter Animation")]
    [SerializeField]
    private VoidEvent OnStartChapterAnimation;
    [SerializeField]
    private VoidEvent OnMapScrollTopBottomAnimationEnded;

    [Header("Tweening")]
    [SerializeField]
    private float targetScrollDuration = 1f;
    [SerializeField]
    private float targetScrollDelay = 0.5f;
    [SerializeField]
    private float topBottomScrollDuration = 2f;
    [SerializeField]
    private float topBottomScrollDurationAstreasHeart = 2f;
    [SerializeField]
    private float topBottomScrollDelay = 1f;
    [SerializeField]
    private Ease ease = Ease.InOutQuad;
    [SerializeField]
    private float joystickTargetScrollDuration = 0.3f;

    [Header("SFX")]
    [SerializeField]
    private EventReference mapScrolSFX;

    Transform scrollTransform;

    Transform GetScrollTransform()
    {
        // Cached on first use, so the ScrollRect must be assigned before any scroll call.
        if (!scrollTransform)
        {
            scrollTransform = scrollRect.transform;
        }

        return scrollTransform;
    }

    /// <summary>
    /// Animates from the top to the bottom of the map. This is typically to build anticipation (i.e. for a boss) or to play an animation (i.e. entering a chapter)
    /// </summary>
    /// <param name="onScrollCompleteAction">Delegate to run when scrolling is done to continue onto another task.</param>
    public void AnimateScrollTopBottom(Action onScrollCompleteAction)
    {
        // Forces the layout to update so the limit markers have current positions before they are
        // measured.
        Canvas.ForceUpdateCanvases();

        OnStartChapterAnimation.Raise();

        inputBlocker.SetActive(true);

        // Only a map on Astrea's heart with fewer than 5 levels uses the separate duration.
        var topBotton = topBottomScrollDuration;
        if(mapHandler.IsOnAstreasHeart && mapHandler.Map.MapLevels.Count < 5)
        {
            topBotton = topBottomScrollDurationAstreasHeart;
        }

        AnimateScrollToPosition(
            (Vector2)bottomLimit.position,
            (Vector2)topLimit.position + Vector2.up * 10,
            topBotton,
            topBottomScrollDelay,
            () =>
            {
                OnMapScrollTopBottomAnimationEnded.Raise();
                onScrollCompleteAction();
            }
        );

        if (mapHandler.IsOnAstreasHeart == false)
        {
            // SFX
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(mapScrolSFX);
        }
    }

    /// <summary>
    /// Animates the map to focus on a certain part of the map.
    /// </summary>
    /// <param name="target">What part of the map do you want focus on?</param>
    /// <param name="onScrollCompleteAction">Delegate to run when scrolling is done to continue onto another task.</param>
    public void AnimateScrollToPosition(RectTransform target, Action onScrollCompleteAction)
    {
        // A null target does nothing, and the callback is not invoked either.
        if (target)
        {
            AnimateScrollToPosition(target.position, default, targetScrollDuration, targetScrollDelay, onScrollCompleteAction);
        }
    }

    /// <summary>
    /// Instantly focuses on a certain part of the map.
    /// </summary>
    /// <param name="target">What part of the map do you want focus on?</param>
    /// <param name="onScrollCompleteAction">Delegate to run when scrolling is done to continue onto another task.</param>
    public void MoveToPosition(RectTransform target, Action onScrollCompleteAction)
    {
        if (target)
        {
            // A zero duration takes the instant path, which sets the position without tweening and
            // still runs the callback.
            AnimateScrollToPosition(target.position, default, 0, 0, onScrollCompleteAction);
        }
    }

    /// <summary>
    /// Animates the map to focus on a certain part of the map, for when using a joystick.
    /// </summary>
    /// <param name="target">What part of the map do you want focus on?</param>
    /// <param name="onScrollCompleteAction">Delegate to run when scrolling is done to continue onto another task.</param>
    public void AnimateScrollToPositionJoystick(RectTransform target, Action onScrollCompleteAction)
    {
        if (target)
        {
            AnimateScrollToPosition(target.position, default, joystickTargetScrollDuration, 0, onScrollCompleteAction);
        }
    }

    private Vector2 CalcTargetFromYPos(float y)
    {
        return new Vector2(CurrentPosition.x, y);
    }

    private Vector2 CurrentPosition
    {
        get
        {
            return contentPanel.anchoredPosition;
        }
    }

    private Vector2 TargetPosition(Vector2 target)
    {
        return GetScrollTransform().InverseTransformPoint(target);
    }

    private float MaximumY
    {
        get
        {
            // The clamp bounds come from the limit markers, inset by 10 units at each end so the
            // view stops just inside them.
            return TargetPosition(contentPanel.position).y - TargetPosition(bottomLimit.position).y - 10;
        }
    }

    private float MinimumY
    {
        get
        {
            return TargetPosition(contentPanel.position).y - TargetPosition(topLimit.position).y + 10;
        }
    }

    private Vector2 GetScrollPosition(Vector2 target)
    {
        // X is held at its current value; only vertical scrolling is animated.
        var targetPosition = new Vector2(CurrentPosition.x, TargetPosition(contentPanel.position).y - TargetPosition(target).y);
        targetPosition.y = Mathf.Clamp(targetPosition.y, MinimumY, MaximumY);

        return targetPosition;
    }

    private void AnimateScrollToPosition(
        Vector2 target,
        Vector2? startingPosition,
        float duration,
        float delay,
        Action onScrollCompleteAction)
    {
        Canvas.ForceUpdateCanvases();

        var targetPosition = GetScrollPosition(target);

        // With a start position the content jumps there first and the minimum-distance check is
        // skipped, so the top-to-bottom pass always plays.
        if (startingPosition.HasValue)
        {
            contentPanel.anchoredPosition = GetScrollPosition(startingPosition.Value);
        }
        else if (Mathf.Abs(targetPosition.y - CurrentPosition.y) < MINIMUM_DISTANCE)
        {
            onScrollCompleteAction?.Invoke();
            return;
        }

        // Disabling the ScrollRect stops drag and inertia from fighting the tween; it is
        // re-enabled on both finishing paths.
        scrollRect.enabled = false;

        // Kills tweens with this as target; this tween never calls SetTarget(this), so an earlier
        // scroll may keep running alongside.
        DOTween.Kill(this);
        inputBlocker.SetActive(true);

        if (duration == 0)
        {
            contentPanel.anchoredPosition = targetPosition;
            Canvas.ForceUpdateCanvases();
            scrollRect.enabled = true;
            inputBlocker.SetActive(false);
            onScrollCompleteAction?.Invoke();
            return;
        }

        // The callback runs only on completion, so a tween killed early never invokes it and the
        // input blocker stays active.
        DOTween.To(
                () => contentPanel.anchoredPosition,
                (Vector2 v) => contentPanel.anchoredPosition = v,
                targetPosition,
                duration)
            .SetAs(new TweenParams()
                .SetLoops(1)
                .SetEase(ease)
                .SetDelay(delay))
            .OnComplete(() =>
            {
                Canvas.ForceUpdateCanvases();
                scrollRect.enabled = true;
                inputBlocker.SetActive(false);
                onScrollCompleteAction?.Invoke();
            });
    }
}
