/*
 * Component on the pooled duplicate canvas that forwards the after-confirm callback to its
 * DuplicateDicePanel, so reward code can reach the panel through the canvas.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GalreNia.Variables;
using GalreNia.Events;

namespace Astrea
{
    public class DuplicateDicePoolCanvas : MonoBehaviour {
        [Header("Configs")] 
        [SerializeField] DuplicateDicePanel duplicateDicePanel;

        public void SetOnAfterConfirmingAction(Action OnActionAfterConfirmingAction = null) {
            duplicateDicePanel.SetOnAfterConfirmingAction(OnActionAfterConfirmingAction);
        }
    }
}
