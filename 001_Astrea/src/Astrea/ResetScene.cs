/*
 * Reloads the active scene through Addressables by its name in Single mode. WaitForCompletion
 * blocks the button handler until the load has finished.
 */
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace Astrea
{
    public class ResetScene : UnityEngine.MonoBehaviour
    {
        public void ResetSceneButtonPressed()
        {
            AsyncOperationHandle<SceneInstance> sceneInstance = Addressables.LoadSceneAsync(
                SceneManager.GetActiveScene().name, LoadSceneMode.Single);
            sceneInstance.WaitForCompletion();
        }
    }
}
