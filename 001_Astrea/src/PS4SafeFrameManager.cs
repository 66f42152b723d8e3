/*
 * Shrinks the main camera's viewport to a centred square scaled by the current safe-zone size. It
 * then asks the input manager's zoomable object, its tooltip and any TransitionCanvas to realign.
 * Update recalculates only when the size differs from the value seen last frame.
 */
using Astrea;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PS4SafeFrameManager : MonoBehaviour
{
    [SerializeField]
    [Range(0.9f, 1f)]
    private float safeZoneSizeOverride = 1f;

    private float previousSafeZoneSize = 1f;
    private float currentSafeZoneSize = 1f;

    public static PS4SafeFrameManager Instance { get; private set; }
    public float CurrentSafeZoneSize
    {
        get => currentSafeZoneSize;
        private set => currentSafeZoneSize = value;
    }
    /// <summary>
    /// Requests destruction of its own GameObject.
    /// </summary>
    private void Awake()
    {
        Destroy(gameObject);
    }
    private void Update()
    {
        if (CurrentSafeZoneSize != previousSafeZoneSize)
        {
            previousSafeZoneSize = CurrentSafeZoneSize;
            UpdateCameraRect();
        }
    }

    private void UpdateCameraRect()
    {
        // Without a main camera nothing is resized, and the previous size is already recorded, so
        // no retry happens until the size changes again.
        if (Camera.main == null)
            return;

        // Offsets the rect so that it stays centred. Example: size 0.9 gives ratio 0.05, so the
        // rect is (0.05, 0.05, 0.9, 0.9) with a 5% border on each side.
        float ratio = -0.5f * CurrentSafeZoneSize + 0.5f;
        Camera.main.rect = new Rect(ratio, ratio, CurrentSafeZoneSize, CurrentSafeZoneSize);

        if (InputManager.Instance != null)
        {
            var zoomableInstance = InputManager.Instance.LastZoomableInstance;
            if (zoomableInstance != null)
            {
                InputManager.Instance.UpdateZoomableInstancePosition();
                zoomableInstance.UpdateTooltipPosition();
            }

            // The transition canvas is looked up only when an InputManager instance exists.
            var transition = FindObjectOfType<TransitionCanvas>();
            if (transition != null)
            {
                transition.UpdateSafeFrameSize();
            }
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Wait until the end of the frame, when the scene has fully been set up.
        StartCoroutine(DelayedUpdate());
    }

    private IEnumerator DelayedUpdate()
    {
        // Waits for the end of the frame so that objects created by the loaded scene exist before
        // the camera rect is applied.
        yield return new WaitForEndOfFrame();
        UpdateCameraRect();
    }
}
