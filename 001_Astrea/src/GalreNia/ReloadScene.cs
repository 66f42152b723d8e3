/*
 * Reloads the active scene through Addressables, using its name as the key, and blocks until the
 * load has finished.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

namespace GalreNia
{
    public class ReloadScene : MonoBehaviour
    {
        public void TryAgainButtonPressed()
        {
            var sceneName = SceneManager.GetActiveScene().name;
            var loadSceneHandle = Addressables.LoadSceneAsync(sceneName);
            loadSceneHandle.WaitForCompletion();
        }
    }
}
