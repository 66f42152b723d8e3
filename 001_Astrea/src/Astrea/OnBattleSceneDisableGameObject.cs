/*
 * Deactivates its own GameObject in Awake whenever the active scene is the battle scene.
 */
using UnityEngine;

namespace Astrea
{
    public class OnBattleSceneDisableGameObject : MonoBehaviour
    {
        private void Awake()
        {
            if (GameScenesUtils.IsBattleScene())
            {
                gameObject.SetActive(false);
            }
        }
    }
}
