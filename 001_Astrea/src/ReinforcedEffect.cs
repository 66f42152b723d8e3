/*
 * Reinforced removes itself with amount 0 on its first activation and returns 0. Its description
 * adds the localized decrease-by-1 text, filled with either the amount or X.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Astrea;

[CreateAssetMenu(
    fileName = "ReinforcedEffect",
    menuName = "Data/Battle/Effects/Enemy/Reinforced Effect")]
public class ReinforcedEffect : Effect
{
    public override string GetEffectDescription(int amount, GameObject effectOwner = null)
    {
        string localizedDescription = "";

        if (amount == EffectsValues.NO_VALUE)
        {
            // For NO_VALUE the base X replacement is used, with the number chosen by
            // GetNumberToReplaceWithX.
            localizedDescription = GetEffectDescriptionWithAmountReplacedWithX(GetLocalizedDescription(),
                localizationManager.GetLocalizedThenDecreaseEffect(this, 1), GetNumberToReplaceWithX());
        }
        else
        {
            localizedDescription = Smart.Format(GetLocalizedDescription(),
                localizationManager.GetLocalizedThenDecreaseEffect(this, 1), amount);
        }

        return localizedDescription;
    }

    public override int ActivateEffect(int effectAmount, GameObject effectOwner)
    {
        RemoveEffect(0, effectOwner);

        return 0;
    }
}
