using Astrea;
using UnityEngine;

/// <summary>
/// Changes a die offered as a reward, for example by forging one of its faces. Set on the run
/// modifiers manager or the omens handler while its modifier or blessing is active.
/// </summary>
public abstract class DiceRewardForgeModifier : ScriptableObject
{
    public abstract Dice GetModifiedDice(Dice dice);
}
