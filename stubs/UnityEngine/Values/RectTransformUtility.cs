// Stand-in for UnityEngine.RectTransformUtility: screen points mapped into a rect's local space.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = screenPoint;
            if (cam != null)
            {
                float depth = cam.WorldToScreenPoint(rect.position).z;
                world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
            }
            localPoint = rect.InverseTransformPoint(world);
            // Always true here; Unity returns false when the screen ray misses the rectangle's
            // plane.
            return true;
        }
    }
}
