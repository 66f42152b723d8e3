/*
 * Keeps a tooltip-like UI element inside the screen by moving its transform and changing its
 * pivot. AdjustAnchor starts from the top anchor and checks whether the element fits above it. If
 * it does not, the element moves to a bottom anchor, or to a right or left anchor with a centred
 * pivot, and is then clamped against the screen edges. Sizes from the element's RectTransform are
 * multiplied by the tooltip canvas scale factor so they can be compared with transform positions
 * in screen pixels. Any of the bottom, right and left anchors can be replaced by entries set
 * through OverridePositions until ResetOverridePositions clears them.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class ActionDescriptionInstancePositioner : MonoBehaviour
    {
        /// <summary>
        /// Starts empty so GetPositionOverride finds nothing and the serialized anchor transforms
        /// are used until OverridePositions is called.
        /// </summary>
        PositionOverride[] positionOverrides = new PositionOverride[] { };

        [Header("Components")]
        [SerializeField] ActionDescriptionInstance actionDescriptionInstance;

        [SerializeField] GameObject actionDescriptionInstanceExtraTags;
        [SerializeField] ActionDescriptionPanel actionDescriptionPanel;

        [SerializeField] Transform topAnchorPoint;
        [SerializeField] Transform bottomAnchorPoint;
        [SerializeField] Transform rightAnchorPoint;
        [SerializeField] Transform leftAnchorPoint;

        /// <summary>
        /// Added to the element's size in every fit check, while actionDescriptionInstanceMargin is
        /// subtracted, before scaling.
        /// </summary>
        [SerializeField] float padding;
        [SerializeField] float actionDescriptionInstanceMargin;

        [Header("Reference")]

        [SerializeField] CanvasReference tooltipCanvas;

        /// <summary>
        /// Cached in Awake, so SetAlignment and AdjustAnchor must not run before Awake.
        /// </summary>
        RectTransform actionDescriptionInstanceRect;

        void Awake()
        {
            actionDescriptionInstanceRect = actionDescriptionInstance.GetComponent<RectTransform>();
        }

        /// <summary>
        /// centerAlignment takes precedence over upAlignment. Pivot y 0 puts the rect's bottom edge
        /// at the transform position so it extends upward, and pivot y 1 makes it hang downward.
        /// </summary>
        public void SetAlignment(bool upAlignment, bool centerAlignment = false)
        {
            if (centerAlignment)
            {
                actionDescriptionInstanceRect.pivot = new Vector2(0.5f, 0.5f);
            }
            else if (upAlignment)
            {
                actionDescriptionInstanceRect.pivot = new Vector2(0.5f, 0f);
            }
            else
            {
                actionDescriptionInstanceRect.pivot = new Vector2(0.5f, 1f);
            }
        }

        /// <summary>
        /// Reads the pivot chosen by SetAlignment, so SetAlignment should be called first. The flag
        /// matters only for hanging or centred pivots.
        /// </summary>
        public void AdjustAnchor(bool downAlignmentWithoutVerticalPadding)
        {
            actionDescriptionInstance.transform.position = topAnchorPoint.position;

            // True for the pivot that SetAlignment gives upAlignment, where the element grows
            // upward from the top anchor.
            bool downAlignment = (actionDescriptionInstanceRect.pivot == new Vector2(0.5f, 0f));

            actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);

            if (downAlignment)
            {
                // Overflow test for the top edge. For example, with screen height 1080, y 900 and
                // a scaled height of 210, the result is 1080 - 1110 = -30, so the bottom anchor is
                // tried instead.
                if (GetScreenAdjustedSize().y - (GetActionDescriptionInstanceYPositionWithoutBlackBars() + GetTooltipHeightWithMarginAndPadding()) < 0)
                {
                    TooltipNotVisibleOnTopTryBottom();
                }
                else
                {
                    CheckSidesPadding();
                }
            }
            else
            {
                if (downAlignmentWithoutVerticalPadding)
                {
                    CheckSidesPadding();
                }
                else
                {
                    CheckVerticalPaddingDownAlignment();
                    CheckSidesPadding();
                }
            }
        }

        Vector2 GetScreenAdjustedSize()
        {
            return new Vector2(Screen.width, Screen.height);
        }

        float GetActionDescriptionInstanceYPositionWithoutBlackBars()
        {
            return actionDescriptionInstance.transform.position.y;
        }

        float GetActionDescriptionInstanceXPositionWithoutBlackBars()
        {
            return actionDescriptionInstance.transform.position.x;
        }

        float GetTransformYPositionWithoutBlackBars(Vector3 position)
        {
            return position.y;
        }

        float GetTransformXPositionWithoutBlackBars(Vector3 position)
        {
            return position.x;
        }

        /// <summary>
        /// Assumes a pivot at the top edge, so the full scaled height extends below the position.
        /// The element is pushed up just enough for its lower edge to reach the screen bottom.
        /// </summary>
        void CheckVerticalPaddingDownAlignment()
        {
            // positive tooltip distance when down alignment
            float halfTooltipHeightWithMarginAndPadding = ((actionDescriptionInstanceRect.rect.height) - actionDescriptionInstanceMargin + padding) * tooltipCanvas.Value.scaleFactor;
            // For example, with y 150 and a scaled height of 210, margin is -60, and subtracting
            // it moves y to 210.
            float margin = GetActionDescriptionInstanceYPositionWithoutBlackBars() - halfTooltipHeightWithMarginAndPadding;

            if (margin < 0)
            {
                Vector3 position = actionDescriptionInstance.transform.position;
                position.y -= margin;
                actionDescriptionInstance.transform.position = position;
                actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);
            }
        }

        /// <summary>
        /// Assumes a horizontal pivot of 0.5, so half the width lies on each side. The element is
        /// shifted back inside at most once, checking the right edge first, and the extra-tags side
        /// is set accordingly.
        /// </summary>
        void CheckSidesPadding()
        {
            // reset baseline
            float actionDescriptionInstanceWidth = actionDescriptionInstanceRect.rect.width;
            float halfTooltipWidthWithMarginAndPadding = ((actionDescriptionInstanceWidth / 2f) + padding - actionDescriptionInstanceMargin);
            float halfTooltipWidthWithMarginAndPaddingScaled = halfTooltipWidthWithMarginAndPadding * tooltipCanvas.Value.scaleFactor;

            // These local functions capture the half-width variables, so reassigning those
            // variables further down changes what both functions return.
            float GetLeftEdgeToScreenEdgeDistance()
            {
                return GetActionDescriptionInstanceXPositionWithoutBlackBars() - halfTooltipWidthWithMarginAndPaddingScaled;
            }

            float GetRightEdgeToScreenEdgeDistance()
            {
                return GetScreenAdjustedSize().x - (GetActionDescriptionInstanceXPositionWithoutBlackBars() + halfTooltipWidthWithMarginAndPaddingScaled);
            }

            if (GetRightEdgeToScreenEdgeDistance() < 0)
            {
                Vector3 position = actionDescriptionInstance.transform.position;
                // For example, with screen width 1920, x 1850 and a scaled half width of 160, the
                // distance is -90, so x becomes 1760.
                position.x += GetRightEdgeToScreenEdgeDistance();
                actionDescriptionInstance.transform.position = position;

                actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(false);
            }
            else if (GetLeftEdgeToScreenEdgeDistance() < 0)
            {
                Vector3 position = actionDescriptionInstance.transform.position;
                position.x -= GetLeftEdgeToScreenEdgeDistance();
                actionDescriptionInstance.transform.position = position;

                actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);
            }

            // see if we need to adjust again if extra tags go out of bounds as well
            if (GetActionDescriptionInstanceExtraTagsExtraWidth() > 0)
            {
                // reset baseline
                actionDescriptionInstanceWidth = actionDescriptionInstanceRect.rect.width;
                // The second pass widens the measured half width by the extra tags. It only
                // changes which side the tags are placed on and does not move the element again.
                halfTooltipWidthWithMarginAndPadding = ((actionDescriptionInstanceWidth / 2f) + padding - actionDescriptionInstanceMargin) + GetActionDescriptionInstanceExtraTagsExtraWidth();
                halfTooltipWidthWithMarginAndPaddingScaled = halfTooltipWidthWithMarginAndPadding * tooltipCanvas.Value.scaleFactor;

                if (GetRightEdgeToScreenEdgeDistance() < 0)
                {
                    actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(false);
                }
                else if (GetLeftEdgeToScreenEdgeDistance() < 0)
                {
                    actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);
                }
            }
        }

        /// <summary>
        /// Returns the panel's ActionDescriptionInstanceExtraTagsXPosition only while the extra
        /// tags object is active in the hierarchy, and 0 otherwise.
        /// </summary>
        float GetActionDescriptionInstanceExtraTagsExtraWidth()
        {
            if (actionDescriptionInstanceExtraTags.activeInHierarchy)
            {
                return actionDescriptionPanel.ActionDescriptionInstanceExtraTagsXPosition;
            }
            return 0;
        }

        /// <summary>
        /// Fallback used when the element does not fit above the top anchor.
        /// </summary>
        void TooltipNotVisibleOnTopTryBottom()
        {
            // An override for the bottom anchor takes the place of bottomAnchorPoint.
            PositionOverride bottomPositionOverride = GetPositionOverride(PositionOverrideType.BOTTOM);
            Vector3 bottomPositionToCompareWith = bottomPositionOverride != null ? bottomPositionOverride.positionOverridePosition : bottomAnchorPoint.position;
            // Checks whether the full scaled height fits between the bottom position and the
            // screen bottom.
            float margin = GetTransformYPositionWithoutBlackBars(bottomPositionToCompareWith) - GetTooltipHeightWithMarginAndPadding();

            if (margin < 0)
            {
                // Neither the top nor the bottom anchor fits, so the element is placed beside its
                // target with a centred pivot and then clamped vertically.
                TryChangeToRightOrLeftAnchor();
                CheckVerticalPadding();
            }
            else
            {
                actionDescriptionInstance.transform.position = bottomPositionToCompareWith;
                actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);

                // The pivot changes so the element hangs downward from the bottom position, and
                // the sides check follows because the horizontal position has changed.
                actionDescriptionInstanceRect.pivot = new Vector2(0.5f, 1f);
                CheckSidesPadding();
            }
        }

        /// <summary>
        /// Uses half the height because TryChangeToRightOrLeftAnchor sets a centred pivot. The top
        /// edge is corrected first, and only if that needs no correction is the bottom edge
        /// checked.
        /// </summary>
        void CheckVerticalPadding()
        {
            // both up/down ensuring edge of tooltip doesn't go outside of screen (in this case alignment is CENTER anchored)
            float halfTooltipHeightWithMarginAndPaddingAndScaled;
            float margin;

            // reset baseline
            Rect actionDescriptionInstanceRectRect = actionDescriptionInstanceRect.rect;
            float actionDescriptionInstanceHeight = actionDescriptionInstanceRectRect.height;

            halfTooltipHeightWithMarginAndPaddingAndScaled = ((actionDescriptionInstanceHeight / 2f) - actionDescriptionInstanceMargin + padding) * tooltipCanvas.Value.scaleFactor;
            // The space left above the element's top edge; a negative value moves the element down
            // by that amount.
            margin = GetScreenAdjustedSize().y - (GetActionDescriptionInstanceYPositionWithoutBlackBars() + halfTooltipHeightWithMarginAndPaddingAndScaled);

            if (margin < 0)
            {
                Vector3 positionDown = actionDescriptionInstance.transform.position;
                positionDown.y += margin;
                actionDescriptionInstance.transform.position = positionDown;
            }
            else
            {
                margin = GetActionDescriptionInstanceYPositionWithoutBlackBars() - halfTooltipHeightWithMarginAndPaddingAndScaled;

                if (margin < 0)
                {
                    Vector3 positionUp = actionDescriptionInstance.transform.position;
                    positionUp.y -= margin;
                    actionDescriptionInstance.transform.position = positionUp;
                }
            }
        }

        /// <summary>
        /// Tries the right anchor first and falls back to the left anchor when the element's right
        /// half plus the extra-tags width would pass the right edge of the screen. The left
        /// placement is not tested for overflow here.
        /// </summary>
        void TryChangeToRightOrLeftAnchor()
        {
            // reset baseline
            Rect actionDescriptionInstanceRectRect = actionDescriptionInstanceRect.rect;
            float actionDescriptionInstanceWidth = actionDescriptionInstanceRectRect.width;

            PositionOverride rightPositionOverride = GetPositionOverride(PositionOverrideType.RIGHT);
            Vector3 rightPositionToCompareWith = rightPositionOverride != null ? rightPositionOverride.positionOverridePosition : rightAnchorPoint.position;
            float margin = GetScreenAdjustedSize().x - (GetTransformXPositionWithoutBlackBars(rightPositionToCompareWith) + padding - actionDescriptionInstanceMargin + ((actionDescriptionInstanceWidth / 2f) + GetActionDescriptionInstanceExtraTagsExtraWidth()) * tooltipCanvas.Value.scaleFactor);

            if (margin < 0)
            {
                PositionOverride leftPositionOverride = GetPositionOverride(PositionOverrideType.LEFT);
                Vector3 leftPositionToCompareWith = leftPositionOverride != null ? leftPositionOverride.positionOverridePosition : leftAnchorPoint.position;
                actionDescriptionInstance.transform.position = leftPositionToCompareWith;
                actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(false);
            }
            else
            {
                actionDescriptionInstance.transform.position = rightPositionToCompareWith;
                actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);
            }

            // Set last so that CheckVerticalPadding, which runs next, can rely on a centred pivot.
            actionDescriptionInstanceRect.pivot = new Vector2(0.5f, 0.5f);
        }

        /// <summary>
        /// Full height rather than half, matching pivots at the top or bottom edge.
        /// </summary>
        float GetTooltipHeightWithMarginAndPadding()
        {
            return ((actionDescriptionInstanceRect.rect.height) - actionDescriptionInstanceMargin + padding) * tooltipCanvas.Value.scaleFactor;
        }

        /// <summary>
        /// Stores the caller's array reference, so later changes to that array affect the lookups.
        /// Null must not be passed, because GetPositionOverride reads its Length.
        /// </summary>
        public void OverridePositions(PositionOverride[] positionOverrides)
        {
            this.positionOverrides = positionOverrides;
        }

        public void ResetOverridePositions()
        {
            positionOverrides = new PositionOverride[] { };
        }

        /// <summary>
        /// Linear search in which the first entry with a matching type wins, so duplicate types
        /// after it are ignored. Returns null when no entry matches, which the callers treat as
        /// "use the anchor transform".
        /// </summary>
        PositionOverride GetPositionOverride(PositionOverrideType positionOverrideType)
        {
            for (int i = 0; i < positionOverrides.Length; i++)
            {
                if (positionOverrides[i].positionOverrideType == positionOverrideType)
                {
                    return positionOverrides[i];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Replaces one of the anchor positions with a fixed position given in the same space as
    /// transform.position.
    /// </summary>
    public class PositionOverride
    {
        public PositionOverrideType positionOverrideType;
        public Vector3 positionOverridePosition;

        public PositionOverride(PositionOverrideType positionOverrideType, Vector3 positionOverridePosition)
        {
            this.positionOverrideType = positionOverrideType;
            this.positionOverridePosition = positionOverridePosition;
        }
    }
}
