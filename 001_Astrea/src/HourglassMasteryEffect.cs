/*
 * Initializing Hourglass Mastery clears SandsOfTimeEffect.PrecisionActionPlayed, so the Sands of
 * Time reroll then rolls at once instead of being stored on the precision action.
 */
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "HourglassMasteryEffect",
    menuName = "Data/Battle/Effects/Sothis/HourglassMastery Effect")]
public class HourglassMasteryEffect : Effect
{
    [SerializeField] SandsOfTimeEffect sandsOfTimeEffect;
    public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
    {
        sandsOfTimeEffect.PrecisionActionPlayed = false;
    }
}
