/*
 * Hides its own GameObject a quarter second after OnStoreAllCorruptedAnimalsPurified is called.
 */
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Controls the CorruptedSkeleton
    /// </summary>
    public class CorruptedAnimalSkeleton : MonoBehaviour
    {
        public void OnStoreAllCorruptedAnimalsPurified()
        {
            InvokeAlternatives.Invoke(this, 0.25f, () => { gameObject.SetActive(false); });
        }


    }
}
