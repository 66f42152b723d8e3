/*
 * A debug button handler that spawns the configured precision die through the assigned
 * InvokeAction's Spawn3DDice.
 */
using UnityEngine;
using Astrea;
using BattleActions = Astrea.BattleActions;

public class SpawnPrecisionDiceDebugButton : MonoBehaviour{
    [SerializeField] private BattleActions.InvokeAction invokeAction;
    [SerializeField] private Dice precisionDebugDie;

    public void SpawnPrecisionDiceDebugButtonPressed(){
        invokeAction.Spawn3DDice(precisionDebugDie, 1, false, false);
    }
}
