/*
 * Builds the Chanting effect description. It unlocks an achievement when the amount reaches a
 * configured threshold, and passes the amount held at removal to the Singing Urn omen.
 */
using GalreNia.Localization;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Astrea;

[CreateAssetMenu(
    fileName = "ChantingEffect",
    menuName = "Data/Battle/Effects/Sothis/Chanting Effect")]
public class ChantingEffect : Effect
{
    [Header("Achievement")]
    [SerializeField] Astrea.AchievementData royalChoirAchievementData;

    public string IfYouDealPurifyNotChantingLoseLocalized
    {
        get { return Smart.Format(localizationManager.GetLocalizedString("IfYouDealPurifyNotChantingLose"), localizationManager.GetLocalizedLoseAllEffect(this).LowercaseFirst()); }
    }

    public string IncreasesChantingPurifyChanting { get => localizationManager.GetLocalizedString("IncreasesChantingPurifyChanting"); }

    public override string GetEffectDescription(int amount, GameObject effectOwner = null)
    {
        // The shown number is amount + 1, so 3 displays as "4". NO_VALUE is replaced with the
        // localized X instead.
        string formattedAmount = (amount + 1).ToString();

        if (amount == EffectsValues.NO_VALUE)
        {
            formattedAmount = localizationManager.GetLocalizedX();
        }

        // The result is three lines joined by newlines: the increase text, the formatted
        // description, then the condition for losing the effect.
        return IncreasesChantingPurifyChanting + "\n" + Smart.Format(GetLocalizedDescription(), formattedAmount) + "\n" + IfYouDealPurifyNotChantingLoseLocalized;
    }

    public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
    {
        // The comparison is >=, so every increase at or above the threshold calls Unlock again.
        if (effectAmount >= royalChoirAchievementData.AchievementVariableAmount)
        {
            royalChoirAchievementData.Unlock(true);
        }
    }

    public override void RemoveEffect(int effectAmount, GameObject effectOwner)
    {
        // Base removal runs first. The omen then receives the amount the effect held.
        base.RemoveEffect(effectAmount, effectOwner);

        ReferenceSingleton<SothisOmensHandler>.Instance.ActivateSingingUrnOmen(effectAmount);
    }
}
