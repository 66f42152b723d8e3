/*
 * Adds soul heat at the start of the owner's turn. While the Bone Khopesh omen is active, it first
 * predicts the new counter and tells the omen data when the gain lands exactly on its 10 or 5
 * counter.
 */
using UnityEngine;
using Astrea;

[CreateAssetMenu(
    fileName = "ConcentrationEffect",
    menuName = "Data/Battle/Effects/Sothis/Concentration Effect")]
public class ConcentrationEffect : Effect
{
    [Header("Soul Heat")]
    [SerializeField] SoulHeat soulHeat;
    [SerializeField] BoneKhopeshOmenData boneKhopeshOmenData;

    protected override string GetLocalizedDescription()
    {
        return localizationManager.GetLocalizedAtTheStartOfYourTurn() + base.GetLocalizedDescription();
    }

    public override int ActivateEffect(int effectAmount, GameObject effectOwner)
    {
        if (ReferenceSingleton<SothisOmensHandler>.Instance.IsBoneKhopeshOmenActive()
            && soulHeat.SoulHeatCounter < boneKhopeshOmenData.SoulHeat10Counter)
        {
            int possibleNewSoulHeat = soulHeat.SoulHeatCounter + effectAmount;

            if (!ReferenceSingleton<SothisOmensHandler>.Instance.IsFervorousSundialOmenActive())
            {
                // Without the Fervorous Sundial omen the prediction is capped at 10. For example 8
                // + 4 predicts 10, which can still hit the 10 counter.
                possibleNewSoulHeat = Mathf.Min(possibleNewSoulHeat, 10);
            }

            // Only an exact match triggers, and the 10 check wins. The 5 trigger also needs the
            // counter to start below the 5 counter, so staying above it never fires again.
            if (possibleNewSoulHeat == boneKhopeshOmenData.SoulHeat10Counter)
            {
                boneKhopeshOmenData.ConcentrationEffectSoulHeat10Triggered();
            }
            else if (soulHeat.SoulHeatCounter < boneKhopeshOmenData.SoulHeat5Counter
                && possibleNewSoulHeat == boneKhopeshOmenData.SoulHeat5Counter)
            {
                boneKhopeshOmenData.ConcentrationEffectSoulHeat5Triggered();
            }
        }

        // Soul heat changes by the full amount whatever the prediction cap was, and that amount is
        // returned.
        soulHeat.ModifySoulHeat(effectAmount);

        return effectAmount;
    }
}
