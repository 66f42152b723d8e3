/*
 * Lowers the player's dice draw amount by the paralyze amount. It remembers the last applied
 * amount so that increases subtract only the difference.
 */
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "ParalyzeEffect",
    menuName = "Data/Battle/Effects/Enemy/Paralyze Effect")]
public class ParalyzeEffect : Effect
{
    /// <summary>
    /// This value is runtime only, not saved with the asset; Initialize sets it.
    /// </summary>
    [System.NonSerialized]
    int oldEffectAmount;

    public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
    {
        oldEffectAmount = effectAmount;
        ReferenceSingleton<PlayerDiceHandHolder>.Instance.UpdateDrawDicesAmount(-effectAmount);
    }

    public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
    {
        // Example: 2 was applied and the amount is now 5, so the draw amount is lowered by 3 more
        // and oldEffectAmount becomes 5.
        int increasedEffectAmount = effectAmount - oldEffectAmount;
        ReferenceSingleton<PlayerDiceHandHolder>.Instance.UpdateDrawDicesAmount(-increasedEffectAmount);

        oldEffectAmount = effectAmount;
    }

    public override int ActivateEffect(int effectAmount, GameObject effectOwner)
    {
        return 0;
    }
}
