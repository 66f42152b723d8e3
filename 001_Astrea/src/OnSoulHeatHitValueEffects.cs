/*
 * Base for effects that react when soul heat reaches soulHeatToTrigger. A notification at or above
 * it marks the effect active and calls a parameterless hook.
 */
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "OnSoulHeatHitValueEffects",
    menuName = "Data/Battle/Effects/Sothis/OnSoulHeatHitValue Effect")]
public class OnSoulHeatHitValueEffects : Effect
{
    [Header("Soul Heat")]
    [SerializeField] protected SoulHeat soulHeat;
    [SerializeField] protected int soulHeatToTrigger;

    public virtual void OnSoulHeatHitValue(PlayerEffects playerEffects)
    {
        if (soulHeat.SoulHeatCounter >= soulHeatToTrigger)
        {
            playerEffects.IsEffectActive(this, true);
            ActivateEffect();
        }
    }

    /// <summary>
    /// This hook is separate from the amount-based Effect activation and is empty unless a subclass
    /// overrides it.
    /// </summary>
    public virtual void ActivateEffect()
    {

    }
}
