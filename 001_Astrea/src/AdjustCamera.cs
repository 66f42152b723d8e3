using UnityEngine;

/// <summary>
/// Keeps the camera's view at the target aspect ratio by letterboxing (bars above and below) or
/// pillarboxing (bars at the sides) whenever the screen size changes.
/// </summary>
public class AdjustCamera : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private float targetAspect = 16f / 9f;

    private int lastScreenWidth;
    private int lastScreenHeight;

    protected virtual void Update()
    {
        if (Screen.width == lastScreenWidth && Screen.height == lastScreenHeight) return;
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
        Adjust();
    }

    private void Adjust()
    {
        if (cam == null || lastScreenHeight == 0) return;
        float scaleHeight = (float)lastScreenWidth / lastScreenHeight / targetAspect;
        if (scaleHeight < 1f)
        {
            cam.rect = new Rect(0f, (1f - scaleHeight) / 2f, 1f, scaleHeight);
        }
        else
        {
            float scaleWidth = 1f / scaleHeight;
            cam.rect = new Rect((1f - scaleWidth) / 2f, 0f, scaleWidth, 1f);
        }
    }
}
