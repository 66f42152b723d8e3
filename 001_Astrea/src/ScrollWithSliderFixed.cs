/*
 * Keeps a scrollbar and a scroll view in step in both directions. The scrollbar value is the
 * inverse of the view's vertical position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollWithSliderFixed : MonoBehaviour
{
    [SerializeField] private ScrollRect Rect;
    [SerializeField] private Scrollbar ScrollSlider;

    private void OnEnable()
    {
        ScrollSlider.onValueChanged.AddListener(UpdateScrollPosition);
        Rect.onValueChanged.AddListener(UpdateSliderValue);
    }
    private void OnDisable()
    {
        ScrollSlider.onValueChanged.RemoveListener(UpdateScrollPosition);
        Rect.onValueChanged.RemoveListener(UpdateSliderValue);
    }
    private void UpdateScrollPosition(float value) { Rect.verticalNormalizedPosition = 1 - value; }
    /// <summary>
    /// Setting the value without notify keeps this from calling UpdateScrollPosition back. Example:
    /// the view at its top (y = 1) puts the bar at 0.
    /// </summary>
    private void UpdateSliderValue(Vector2 scrollPosition) { ScrollSlider.SetValueWithoutNotify(1 - scrollPosition.y); }
}
