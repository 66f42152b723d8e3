/*
 * Destroys its own GameObject during Awake when the referenced game controller reports a release
 * build with debug.
 */
using UnityEngine;
namespace Astrea
{
    public class DestroyIfReleaseDebug : MonoBehaviour
    {
        [SerializeField]
        GameController gameController;

        void Awake()
        {
            if (gameController.IsReleaseBuildWithDebug)
            {
                Destroy(gameObject);
            }
        }
    }
}
