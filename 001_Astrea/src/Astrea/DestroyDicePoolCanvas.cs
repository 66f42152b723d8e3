using System;
using UnityEngine;

namespace Astrea
{
    /// <summary>Passes the after confirming action to the destroy dice panel.</summary>
    public class DestroyDicePoolCanvas : MonoBehaviour
    {
        [Header("Configs")]
        [SerializeField] private DestroyDicePoolPanel destroyDicePoolPanel;

        public void SetOnAfterConfirmingAction(Action OnActionAfterConfirmingAction = null) => destroyDicePoolPanel.SetOnAfterConfirmingAction(OnActionAfterConfirmingAction);
    }
}
