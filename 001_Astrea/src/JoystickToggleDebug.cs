/*
 * Debug toggle that shows the input manager's joystick flag. When the flag changes, it saves the
 * character, loads run data and reloads the active scene.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Astrea;

public class JoystickToggleDebug : MonoBehaviour
{

    [SerializeField] private Toggle toggle;
    [SerializeField] private SaveSystem saveSystem;

    private void OnEnable()
    {
        toggle.isOn = ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed;;
    }

    public void ToggleIsJoystickBeingUsedBoolReference(bool value)
    {
        // Returning early when nothing changed avoids a needless save and scene reload.
        if (value == ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            return;
        
        ReferenceSingleton<InputManager>.Instance.SetIsJoysickBeingUsed(value);
        saveSystem.SaveCurrentCharacter();
        saveSystem.LoadRunData();
        // Reloads the current scene by name through Addressables, synchronously.
        var handleScene = Addressables.LoadSceneAsync(SceneManager.GetActiveScene().name);
        handleScene.WaitForCompletion();
    }
}
