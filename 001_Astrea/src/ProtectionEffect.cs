/*
 * Each activation uses one point of protection. The effect is removed when the amount reaches
 * exactly zero, and the remaining amount is returned.
 */
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "ProtectionEffect",
    menuName = "Data/Battle/Effects/Protection Effect")]
public class ProtectionEffect : Effect
{
    public override int ActivateEffect(int effectAmount, GameObject effectOwner)
    {
        int newEffectAmount = effectAmount - 1;

        if (newEffectAmount == 0)
        {
            RemoveEffect(newEffectAmount, effectOwner);
        }

        return newEffectAmount;
    }
}
