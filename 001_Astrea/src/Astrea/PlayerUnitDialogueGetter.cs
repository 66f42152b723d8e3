/*
 * Takes the UnitDialogue from the GameObject held in a shared player reference, in Start.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class PlayerUnitDialogueGetter : UnitDialogueGetter
    {
        [Header("Player Game Object Reference")]
        [SerializeField]
        private GameObjectReference playerGameObjectReference;

        private void Start()
        {
            unitDialogue = playerGameObjectReference.value.GetComponent<UnitDialogue>();
        }
    }
}
