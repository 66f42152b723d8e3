/*
 * Turns the next-turn Bloody Solstice marker into the active effect. On activation it removes
 * itself from the owner, then after 0.4 seconds on the shared coroutine handler it adds
 * BloodySolsticeActiveEffect from the player effects list with the same amount.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Events;
using Astrea;

[CreateAssetMenu(
    fileName = "BloodySolsticeNextTurnEffect",
    menuName = "Data/Battle/Effects/Sothis/BloodySolsticeNextTurn Effect")]
public class BloodySolsticeNextTurnEffect : Effect
{
    [SerializeField] PlayerEffectsList playerEffectsList;

    public override int ActivateEffect(int amount, GameObject effectOwner)
    {
        UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
        unitEffects.IsEffectActiveRemoveEffect(this);

        InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.4f, new UnityAction(() =>
        {
            unitEffects.AddEffect(playerEffectsList.BloodySolsticeActiveEffect, amount, true);
        }));

        return 0;
    }
}
