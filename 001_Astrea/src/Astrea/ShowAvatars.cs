/*
 * Relays two calls to serialized VoidEvent assets: one raises the event for the end of the
 * character select screen's opening animation, the other for the end of its closing. The component
 * keeps no state.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class ShowAvatars : MonoBehaviour
    {
        [SerializeField] private VoidEvent OnOpeningCharacterSelectScreenAnimationEnded;
        [SerializeField] private VoidEvent OnClosingCharacterSelectScreenAnimationEnded;

        public void OpeningCharacterSelectScreenAnimationEnded()
        {
            OnOpeningCharacterSelectScreenAnimationEnded.Raise();
        }

        public void ClosingCharacterSelectScreenAnimationEnded()
        {
            OnClosingCharacterSelectScreenAnimationEnded.Raise();
        }
    }
}
