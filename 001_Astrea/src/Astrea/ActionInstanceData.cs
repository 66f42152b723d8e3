/*
 * Asset-menu data for action instances: the game states in which point-and-click dragging applies,
 * and an optional fixed position for the action description panel.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ActionInstanceData", menuName = "Data/Battle/Dice System/ActionInstanceData")]
    public class ActionInstanceData : ScriptableObject
    {
        [SerializeField] private List<GameStates.GameState> pointAndClickDraggableStates;
        public List<GameStates.GameState> PointAndClickDraggableStates => pointAndClickDraggableStates;
        
        [SerializeField] private bool enablePanelPosition;
        public bool EnablePanelPosition => enablePanelPosition; 
        
        /// <summary>
        /// The inspector shows this field only while enablePanelPosition is ticked; the value stays
        /// serialized either way.
        /// </summary>
        [SerializeField, ShowIf(nameof(enablePanelPosition))] private Vector3 actionDescriptionPanelPosition;
        public Vector3 ActionDescriptionPanelPosition => actionDescriptionPanelPosition;
    }
}
