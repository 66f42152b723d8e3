/*
 * Removes its own GameObject 0.25 seconds after OnStoreAllCorruptedAnimalsPurified; the
 * environment classes extend it.
 */
using UnityEngine;

namespace Astrea
{
    public class EnemyEnvironment : MonoBehaviour
    {
        private const float delayToStoreObject = 0.25f;

        public void OnStoreAllCorruptedAnimalsPurified()
        {
            Destroy(gameObject, delayToStoreObject);
        }
    }
}
