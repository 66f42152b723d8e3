/*
 * Stunned uses the base description unless the amount is at or above EffectsValues.INFINITY, where
 * a separate localized infinite-stun text is shown.
 */
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "StunnedEffect",
    menuName = "Data/Battle/Effects/Enemy/Stunned Effect")]
public class StunnedEffect : Effect
{
    public override string GetEffectDescription(int amount, GameObject effectOwner = null)
    {
        string localizedDescription = "";

        if (amount >= EffectsValues.INFINITY)
        {
            localizedDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("StunnedInf_D");
        }
        else
        {
            // effectOwner is not forwarded, so the base call gets its default.
            localizedDescription = base.GetEffectDescription(amount);
        }

        return localizedDescription;
    }
}
