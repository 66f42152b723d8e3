// Stand-in for UnityEngine.Rendering.Universal (the render pipeline's per-camera data): keeps the chosen renderer index.
namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : Component
    {
        public int rendererIndex { get; private set; }

        public void SetRenderer(int index) { rendererIndex = index; }
    }
}
