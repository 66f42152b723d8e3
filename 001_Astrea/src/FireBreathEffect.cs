/*
 * Keeps the Fire Breath effect instance blinking while soul heat is at or above the inherited
 * soulHeatToTrigger. The state is checked on initialization and again on each soul heat
 * notification.
 */
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "FireBreathEffect",
    menuName = "Data/Battle/Effects/Sothis/FireBreath Effect")]
public class FireBreathEffect : OnSoulHeatHitValueEffects
{
    public bool IsSoulHeatOnMinimunToActivate()
    {
        return soulHeat.SoulHeatCounter >= soulHeatToTrigger;
    }

    public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
    {
        PlayerEffects playerEffects = effectOwner.GetComponent<PlayerEffects>();

        ToggleVisualEffect(playerEffects);
    }

    /// <summary>
    /// Replaces the base notification, so the base ActivateEffect hook is not called for this
    /// effect.
    /// </summary>
    public override void OnSoulHeatHitValue(PlayerEffects playerEffects)
    {
        ToggleVisualEffect(playerEffects);
    }

    private void ToggleVisualEffect(PlayerEffects playerEffects)
    {
        // Blinking changes only on an instance the owner still has; if the effect is not active,
        // nothing happens.
        if (IsSoulHeatOnMinimunToActivate())
        {
            if (playerEffects.IsEffectActive(this, true))
            {
                playerEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
            }
        }
        else
        {
            if (playerEffects.IsEffectActive(this, false))
            {
                playerEffects.IsEffectActiveGetEffectInstance(this).StopBlinkingFeedback();
            }
        }
    }
}
