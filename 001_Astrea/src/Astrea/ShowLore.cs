/*
 * Each public method raises its own serialized VoidEvent: one for the end of the lore panel's
 * opening animation and one for the end of its closing.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class ShowLore : MonoBehaviour
    {
        [SerializeField] private VoidEvent OnOpeningLorePanelAnimationEnded;
        [SerializeField] private VoidEvent OnClosingLorePanelAnimationEnded;

        public void OpeningLorePanelAnimationEnded()
        {
            OnOpeningLorePanelAnimationEnded.Raise();
        }

        public void ClosingLorePanelAnimationEnded()
        {
            OnClosingLorePanelAnimationEnded.Raise();
        }
    }
}
