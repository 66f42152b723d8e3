using System;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>Passes the after confirming action to the forge dice panel.</summary>
    public class ForgeDicePoolCanvas : MonoBehaviour
    {
        [Header("Configs")]
        [SerializeField] private ForgeDicePanel forgeDicePanel;
        
        /// <summary>
        /// Passes the callback on to the panel, which runs it once after a confirm and drops it on
        /// back or skip.
        /// </summary>
        public void SetOnAfterConfirmingAction(Action OnActionAfterConfirmingAction = null) => forgeDicePanel.SetOnAfterConfirmingAction(OnActionAfterConfirmingAction);
    }
}
