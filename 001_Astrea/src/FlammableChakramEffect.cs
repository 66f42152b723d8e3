/*
 * Ties Flammable Chakram to a configured relief action. The description embeds the relief action's
 * text, and ApplyRelief casts that action on a target for the given amount.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Astrea;

[CreateAssetMenu(
    fileName = "FlammableChakramEffect",
    menuName = "Data/Battle/Effects/Sothis/FlammableChakram Effect")]
public class FlammableChakramEffect : Effect
{
    [Header("Relief")]
    [SerializeField] ReliefDefaultEffectAction reliefDefaultEffectAction;

    public override string GetEffectDescription(int amount, GameObject effectOwner = null)
    {
        string localizedDescription = GetLocalizedDescription();
        if (amount == EffectsValues.NO_VALUE)
        {
            // NO_VALUE is mapped to -1 before being passed to the relief action's description.
            amount = -1;
        }

        return Smart.Format(localizedDescription, reliefDefaultEffectAction.GetActionDescription(amount).LowercaseFirst()) + AppendedDescription();
    }

    public void ApplyRelief(GameObject target, int effectAmount)
    {
        reliefDefaultEffectAction.CastTargetAmount(target, effectAmount);
    }
}
