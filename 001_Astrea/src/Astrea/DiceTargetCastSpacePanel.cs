/*
 * Builds the row of dice drop slots when the dice-target cast state starts. It hides the
 * cast/cancel button while a joystick is in use. It returns the slots listed in the shared
 * reference to the pool and clears that list. It then takes as many slots from the pool as the
 * ChooseDiceAction asks for, under holder, and records them in the shared list. The list is also
 * cleared on Start, so the first state start has nothing to return.
 */
using UnityEngine;
using GalreNia;
using GalreNia.Variables;

namespace Astrea
{
    public class DiceTargetCastSpacePanel : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private GameObject diceTargetCastSpacePrefab;
        [SerializeField] private ActionInstanceReference actionInstanceReference;
        [SerializeField] private Transform holder;
        [SerializeField] private GameStates.DiceTargetCastSpaceInstancesReference diceTargetCastSpaceInstancesReference;
        [SerializeField] private GameObject castCancelButton;

        private void Start()
        {
            diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances.Clear();
        }

        public void OnStartDiceTargetCastState()
        {
            castCancelButton.SetActive(!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed);

            // The current action's face is passed in so the ChooseDiceAction can report how many
            // dice it needs.
            int diceSelectionAmount = (actionInstanceReference.Value.ActionFace.BattleAction as BattleActions.ChooseDiceAction)
            .GetDiceSelectionAmount(actionInstanceReference.Value.ActionFace);

            // Never fewer than one slot: an amount of 0 or -2 becomes 1, while 3 stays 3.
            diceSelectionAmount = Mathf.Max(1, diceSelectionAmount);

            // Slots from the previous action go back to the pool before new ones are taken, so the
            // list holds only this action's slots.
            for (int i = 0; i < diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances.Count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances[i].gameObject);
            }
            diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances.Clear();

            for (int i = 0; i < diceSelectionAmount; i++)
            {
                DiceTargetCastSpaceInstance diceTargetCastSpaceInstance = ReferenceSingleton<PoolHandler>.Instance
                    .GetObject(diceTargetCastSpacePrefab.name, holder).GetComponent<DiceTargetCastSpaceInstance>();

                diceTargetCastSpaceInstancesReference.diceTargetCastSpaceInstances.Add(diceTargetCastSpaceInstance);
            }
        }
    }
}
