/*
 * Activating Hourglass Mirage makes the turn manager jump the next turn. The returned amount is
 * always 0.
 */
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "HourglassMirageEffect",
    menuName = "Data/Battle/Effects/Sothis/HourglassMirage Effect")]
public class HourglassMirageEffect : Effect
{
    public override int ActivateEffect(int effectAmount, GameObject effectOwner)
    {
        ReferenceSingleton<TurnManager>.Instance.JumpNextTurn();

        return 0;
    }
}
