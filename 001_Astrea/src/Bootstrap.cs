using System.Collections;
using System.Collections.Generic;
using Astrea;
using UnityEngine;

/// <summary>
/// First object of the Bootstrap scene: starts the platform library, hands the build flags to the
/// GameController, prepares the overlay canvas for scene loads, then waits for the splash animation
/// to end before letting Setup move the program on.
/// </summary>
public class Bootstrap : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] private GameController gameController = null;
    [SerializeField] private Setup setup = null;
    [SerializeField] private OnForceResolutionModifyOverlayCanvas overlayCanvas = null;

    [Header("Build")]
    [SerializeField] private bool isDemo = false;
    [SerializeField] private bool isEventDemo = false;
    [SerializeField] private bool isDemoWithTimer = false;
    [SerializeField] private bool isReleaseBuildWithDebug = false;
    [SerializeField] private bool mobileInputEditorDebugMode = false;

    [Header("Platform")]
    [SerializeField] private long saveDataSize = 0;
    [SerializeField] private List<string> validStats = new List<string>();

    private bool splashScreenAnimationEnded = false;

    private void Awake()
    {
        gameController.SetDemo(isDemo);
        gameController.SetIsReleaseBuildWithDebug(isReleaseBuildWithDebug);
        gameController.SetMobileInputEditorDebugMode(mobileInputEditorDebugMode);
        if (!isEventDemo)
        {
            gameController.DisableIsEventDemo();
        }
        if (!isDemoWithTimer)
        {
            gameController.DisableIsDemoWithTimer();
        }

        AGSingletonMonoBehaviour<AGCore>.Instance.Init(new AgLibConfig
        {
            SaveDataSize = saveDataSize,
            ValidStats = validStats,
        });

        overlayCanvas.SetupOnSceneLoaded();
    }

    public void SetSplashScreenAnimationEnded(bool value)
    {
        splashScreenAnimationEnded = value;
    }

    private IEnumerator Start()
    {
        yield return new WaitUntil(() => splashScreenAnimationEnded);
        Debug.Log("[Bootstrap] Splash screen animation ended");
        setup.OnReadyToNextScene();
    }
}
