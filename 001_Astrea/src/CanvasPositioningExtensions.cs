/*
 * Converts world, screen or viewport points into positions measured from the canvas centre, in
 * canvas units. World and screen points are first turned into 0..1 viewport coordinates. The
 * shared viewport step then shifts them by 0.5 and scales them by the canvas RectTransform size.
 */
using UnityEngine;

public static class CanvasPositioningExtensions
{
    public static Vector3 WorldToCanvasPosition(this Canvas canvas, Vector3 worldPosition, Camera camera = null)
    {
        if (camera == null)
            camera = Camera.main;
        Vector3 viewportPosition = camera.WorldToViewportPoint(worldPosition);
        return ViewportToCanvasPosition(canvas, viewportPosition);
    }
    
    public static Vector3 ScreenToCanvasPosition(this Canvas canvas, Vector3 screenPosition)
    {
        Vector3 viewportPosition = new Vector3(screenPosition.x / Screen.width,screenPosition.y / Screen.height,0);
        return ViewportToCanvasPosition(canvas, viewportPosition);
    }

    public static Vector3 ViewportToCanvasPosition(this Canvas canvas, Vector3 viewportPosition)
    {
        // Example: viewport (0.75, 0.5) on a 1920x1080 canvas gives (480, 0). The size is a
        // Vector2 taken as z = 0, so the result's z is always 0.
        Vector3 centerBasedViewPortPosition = viewportPosition - new Vector3(0.5f,0.5f,0);
        Vector2 canvasRect = canvas.GetComponent<RectTransform>().sizeDelta;
        Vector3 scale = Vector3.Scale(centerBasedViewPortPosition, canvasRect);
        return scale;
    }
}
