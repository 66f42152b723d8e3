/*
 * On Start, moves this object up to its grandparent and deactivates it. The shared
 * CoroutineHandler, which stays active, reactivates it one frame later.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    public class HoleSlotReparent : MonoBehaviour
    {
        private void Start()
        {
            transform.SetParent(transform.parent.parent);
            gameObject.SetActive(false);
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () => { gameObject.SetActive(true); });
        }
    }
}
