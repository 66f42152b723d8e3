/*
 * Extension helpers that overwrite one component of a RectTransform's size, anchored position or Z
 * rotation while keeping the other components, plus a routine that re-anchors a rect onto its own
 * corners. Each single-axis setter reads the current vector, builds a new one and assigns it back,
 * because these struct properties cannot be edited in place. SetAnchorToRectCorners works in
 * stages. It measures the current corner against the parent, pins the anchors to the parent's
 * top-left, sets offsets from that point, moves the anchors onto those offsets, and finally sets
 * offsets that only compensate for localScale.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static void SetSizeDeltaX(this RectTransform t, float value)
    {
        t.sizeDelta = new Vector2(value, t.sizeDelta.y);
    }
    
    public static void SetSizeDeltaY(this RectTransform t, float value)
    {
        t.sizeDelta = new Vector2(t.sizeDelta.x, value);
    }
    
    public static void SetAnchoredPositionX(this RectTransform t, float value)
    {
        t.anchoredPosition = new Vector2(value, t.anchoredPosition.y);
    }
    
    public static void SetAnchoredPositionY(this RectTransform t, float value)
    {
        t.anchoredPosition = new Vector2(t.anchoredPosition.x, value);
    }
    
    /// <summary>
    /// Sets the world-space Z angle, while the method below sets the angle relative to the parent;
    /// X and Y are read back from the current rotation and kept.
    /// </summary>
    public static void SetRotationEulerAnglesZ(this RectTransform t, float value)
    {
        t.eulerAngles = new Vector3(t.eulerAngles.x, t.eulerAngles.y, value);
    }
    
    public static void SetRotationLocalEulerAnglesZ(this RectTransform t, float value)
    {
        t.localEulerAngles = new Vector3(t.localEulerAngles.x, t.localEulerAngles.y, value);
    }

    /// <summary>
    /// Requires the parent to carry a RectTransform with a non-zero width and height, because
    /// offsets are divided by the parent size; a zero size makes the anchors infinite or NaN. The
    /// offsets are also divided by localScale, so no scale component may be zero.
    /// </summary>
    public static void SetAnchorToRectCorners(this RectTransform rectTransform)
    {
        // rect is a copy of the struct, so the later writes to rect.x and rect.y change only this
        // working value, not the RectTransform itself.
        var rect = rectTransform.rect;
        var anchoredPosition =  rectTransform.anchoredPosition;
        var parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();

        var pivotWidthOffset = rect.width * rectTransform.pivot.x;
        var pivotHeightOffset = rect.height * (1f - rectTransform.pivot.y);
        
        var currCorners = new Vector2(
            rectTransform.anchorMin.x * parentRectTransform.rect.width + rectTransform.offsetMin.x + pivotWidthOffset - parentRectTransform.rect.width * anchoredPosition.x,
            -(1f - rectTransform.anchorMax.y) * parentRectTransform.rect.height + rectTransform.offsetMax.y - pivotHeightOffset + parentRectTransform.rect.height * (1f - anchoredPosition.y)
        );
        
        rect.x = currCorners.x;
        rect.y = currCorners.y;
        rect.width = rectTransform.rect.width;
        rect.height = rectTransform.rect.height;
        
        pivotWidthOffset = rect.width * rectTransform.pivot.x;
        pivotHeightOffset = rect.height * (1f - rectTransform.pivot.y);
        
        // Collapsing both anchors to the parent's top-left corner makes the offsets below measure
        // from that single point, with y growing upward, so the bottom edge is the top minus the
        // height.
        rectTransform.anchorMin = new Vector2(0, 1);
        rectTransform.anchorMax = new Vector2(0, 1);
        rectTransform.offsetMin = new Vector2(
            rect.x / rectTransform.localScale.x,
            rect.y / rectTransform.localScale.y - rect.height
        );
        rectTransform.offsetMax = new Vector2(
            rect.x / rectTransform.localScale.x + rect.width,
            rect.y / rectTransform.localScale.y 
        );

        // Each new anchor is the old corner anchor plus the offset less the pivot share, expressed
        // as a fraction of the parent size and scaled by localScale.
        rectTransform.anchorMin = new Vector2(
            rectTransform.anchorMin.x + anchoredPosition.x + (rectTransform.offsetMin.x - pivotWidthOffset) / parentRectTransform.rect.width * rectTransform.localScale.x,
            rectTransform.anchorMin.y - (1f - anchoredPosition.y) + (rectTransform.offsetMin.y + pivotHeightOffset) / parentRectTransform.rect.height * rectTransform.localScale.y
        );
        
        rectTransform.anchorMax = new Vector2(
            rectTransform.anchorMax.x + anchoredPosition.x + (rectTransform.offsetMax.x - pivotWidthOffset) / parentRectTransform.rect.width * rectTransform.localScale.x,
            rectTransform.anchorMax.y - (1f - anchoredPosition.y) + (rectTransform.offsetMax.y + pivotHeightOffset) / parentRectTransform.rect.height * rectTransform.localScale.y
        );

        // With the anchors now on the rect's corners, the offsets only absorb scale: at localScale
        // 1 both offsets are zero. With pivot 0.5, width 100 and X scale 0.5, offsetMin.x is -25
        // and offsetMax.x is 25.
        rectTransform.offsetMin = new Vector2(-rectTransform.pivot.x * rect.width * (1f - rectTransform.localScale.x), -rectTransform.pivot.y * rect.height * (1f - rectTransform.localScale.y));
        rectTransform.offsetMax = new Vector2((1f - rectTransform.pivot.x) * rect.width * (1f - rectTransform.localScale.x), (1f - rectTransform.pivot.y) * rect.height * (1f - rectTransform.localScale.y));
    }
}
