/*
 * Switches both the main camera and the dice preview camera to the renderer at index 0 of the
 * active Universal Render Pipeline asset's renderer list when the component starts.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class BattleScenePlatformSpecific : MonoBehaviour
{
    [SerializeField]
    public Camera MainCamera;

    [SerializeField]
    public Camera DicePreviewCamera;

    // Start is called before the first frame update
    void Start()
    {
        var mainCameraAdditionalData = MainCamera.transform.GetComponent<UniversalAdditionalCameraData>();
        var dicePreviewCameraAdditionalData = DicePreviewCamera.transform.GetComponent<UniversalAdditionalCameraData>();

        mainCameraAdditionalData.SetRenderer(0);
        dicePreviewCameraAdditionalData.SetRenderer(0);
    }
}
