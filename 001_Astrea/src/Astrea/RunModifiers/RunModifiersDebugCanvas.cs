/*
 * Debug UI hook whose button handler raises OnPopulateDailyRunDebug, leaving the daily run setup
 * to that event's listeners.
 */
using UnityEngine;
using GalreNia.Events;

namespace Astrea.RunModifiers
{
    public class RunModifiersDebugCanvas : MonoBehaviour
    {
        [SerializeField] private VoidEvent OnPopulateDailyRunDebug;

        public void RandomizeDailyRunButtonPressed()
        {
            OnPopulateDailyRunDebug.Raise();
        }
    }
}
