/*
 * A Unity component that removes itself from its GameObject as soon as Awake runs.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    public class ChangeLocalizationIDIfPS : MonoBehaviour
    {
        private void Awake()
        {
            Destroy(this);
        }

        [SerializeField] private LocalizedString stringReference = new LocalizedString();
    }
}
